/*
 * Component holding references to an ItemsRegistry and a BundleResourceManager, with no behaviour.
 */
using UnityEngine;

public class ItemsRegistryIdsHelper : MonoBehaviour 
{
	public ItemsRegistry ItemsRegistry;
	public BundleResourceManager BundleResourceManager;
}
