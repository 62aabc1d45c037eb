/*
 * Holds one joined player's gamepad, slot, colour choice and preview model.
 */
using UnityEngine;

public class PlayerGamepadInfo : MonoBehaviour
{
	public int GamePadId;
	public int PlayerId;
	public int ColorId;
	public Material Material;
	public PlayerMaterial Player;
}
