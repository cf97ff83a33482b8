/*
 * Component holding an ItemsRegistry reference and a list of zombie customizers, with no
 * behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieTextureIdsHelper : MonoBehaviour 
{
	public ItemsRegistry ItemsRegistry;
	public List<ZombiesCustomizer> ZombiesCustomizers;

}
