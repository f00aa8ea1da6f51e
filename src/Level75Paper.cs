/*
 * Carries the punched hole positions from the punch mini game, which fills chooseIndex, to the
 * afferent machine, which reads it.
 */
using System.Collections.Generic;
using UnityEngine;


public class Level75Paper:MonoBehaviour
{
	[HideInInspector] public List<int> chooseIndex; 
}
