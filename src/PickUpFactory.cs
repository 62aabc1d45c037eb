/*
 * A static registry mapping each pick-up type to a prefab, plus the preview material database. A
 * type must be registered with AddPickUpType before CreatePickUp can spawn it. Unregistered types
 * yield null. SetMaterialDatabase must run before GetPreviewMaterial is used.
 */
using System.Collections.Generic;
using DefaultNamespace;
using UnityEngine;

public static class PickUpFactory
{
    private static Dictionary<PickUpType, GameObject> pickUpPrefabs = new Dictionary<PickUpType, GameObject>();
    private static MatDatabase pickUpPreviewMaterials;

    public static void AddPickUpType(PickUpType type, GameObject prefab)
    {
        // Registering a type again replaces its prefab.
        if (pickUpPrefabs.ContainsKey(type))
        {
            pickUpPrefabs[type] = prefab;
        }
        else
        {
            pickUpPrefabs.Add(type, prefab);
        }
    }

    public static PickUpBehaviour CreatePickUp(Transform parent, PickUpType type)
    {
        if (pickUpPrefabs.ContainsKey(type))
        {
            // The copy is created under parent and named after its type. The result is null if the
            // prefab has no PickUpBehaviour.
            var newPickUp = GameObject.Instantiate(pickUpPrefabs[type], parent);
            newPickUp.name = type.ToString();
            return newPickUp.GetComponent<PickUpBehaviour>();
        }

        return null;
    }

    public static void SetMaterialDatabase(MatDatabase database)
    {
        pickUpPreviewMaterials = database;
    }

    public static Material GetPreviewMaterial(PickUpType pickUpType)
    {
        return pickUpPreviewMaterials.GetMaterialForPickUp(pickUpType);
    }
}
