using BepInEx;
using HarmonyLib;

/// <summary>
/// Entry point for the mod loader: applies every Harmony patch of the mod.
/// </summary>
[BepInPlugin("combatpatches", "CombatPatches", "1.0.0")]
public class Plugin : BaseUnityPlugin
{
    private void Awake()
    {
        new Harmony("combatpatches").PatchAll(typeof(Plugin).Assembly);
    }
}
