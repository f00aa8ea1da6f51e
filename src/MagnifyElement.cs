/*
 * An Element subclass whose Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagnifyElement : Escape.Core.Element
{
    void Start()
    {

    }

    void Update()
    {

    }
}
