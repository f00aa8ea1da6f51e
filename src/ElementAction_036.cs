using UnityEngine;

public class ElementAction_036 : MonoBehaviour
{
    private void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
}
