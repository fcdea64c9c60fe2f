/*
 * Component holding one equipment item's sprite, description and stat value.
 */
using UnityEngine;

namespace SydaTia.Game
{
public class EquipAsset : MonoBehaviour
{
    public Sprite sprite;
    public string description;
    public int yourStats;
}
}
