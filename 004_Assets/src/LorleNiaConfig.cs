/*
 * Asset wrapper that exposes a BaseGameConfiguration assigned in the inspector, with constants for
 * its asset name and Resources path.
 */
using Assets.Core.LorleNia.Scripts.Engine.Config;
using UnityEngine;

[CreateAssetMenu(fileName = "New lorlenia configuration", menuName = "LorleNia/LorleNia configuration file")]
public class LorleNiaConfig : ScriptableObject
{
    public const string Filename = "LorleNia Config";
    public const string FullPath = "Resources/LorleNia Config";

    [SerializeField]
    private BaseGameConfiguration _configuration;

    public BaseGameConfiguration Configuration => _configuration;
}
