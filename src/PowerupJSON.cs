/*
 * Serializable powerup data that holds a list of powerup item types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public struct PowerupJSON
{
    public List<PowerupObject.ItemType> types;
}
