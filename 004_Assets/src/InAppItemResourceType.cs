using System;
using UnityEngine;

/// <summary>
/// Object Type: InAppItemResourceType,
/// Detailed Information: resource
/// </summary>
public enum InAppItemResourceType
{
    Coins,
    Packs
}
