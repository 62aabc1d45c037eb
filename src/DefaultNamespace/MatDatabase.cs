/*
 * Maps each PickUpType value to a Material assigned in the inspector, stored as a ScriptableObject
 * asset created from the asset menu. GameManager passes the asset to
 * PickUpFactory.SetMaterialDatabase during Awake, and later lookups go through that factory.
 */
using System;
using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// This ScriptableObject gets called by the PickUpFactory to get the material for the requested
    /// PickUpType
    /// </summary>
    [CreateAssetMenu(fileName = "MaterialDatabase")]
    public class MatDatabase : ScriptableObject
    {
        public Material woodPreview;

        public Material ironPreview;

        public Material fuelPreview;

        public Material oilPreview;

        public Material steelPreview;

        public Material waterPreview;

        public Material stonePreview;

        public Material rareEarthPreview;

        public Material electronicsPreview;

        public Material trashPreview;

        /// <summary>
        /// Returns the field that matches the given type. A field left unassigned in the inspector
        /// comes back as null rather than throwing. Any value outside the ten named enum members,
        /// such as a cast integer, throws ArgumentOutOfRangeException, so a new PickUpType member
        /// needs its own case here.
        /// </summary>
        public Material GetMaterialForPickUp(PickUpType pickUpType)
        {
            switch (pickUpType)
            {
                case PickUpType.Wood:
                    return woodPreview;
                case PickUpType.Iron:
                    return ironPreview;
                case PickUpType.Fuel:
                    return fuelPreview;
                case PickUpType.Oil:
                    return oilPreview;
                case PickUpType.Steel:
                    return steelPreview;
                case PickUpType.Water:
                    return waterPreview;
                case PickUpType.Stone:
                    return stonePreview;
                case PickUpType.RareEarth:
                    return rareEarthPreview;
                case PickUpType.Electronics:
                    return electronicsPreview;
                case PickUpType.Trash:
                    return trashPreview;
                default:
                    throw new ArgumentOutOfRangeException(nameof(pickUpType), pickUpType, null);
            }
        }
    }
}
