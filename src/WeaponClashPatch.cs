using HarmonyLib;

// Puts a WeaponClashScript on every weapon as it wakes.
[HarmonyPatch(typeof(Weapon))]
public static class WeaponClashPatch
{
    [HarmonyPatch("Awake")]
    [HarmonyPostfix]
    public static void Awake_Postfix(Weapon __instance)
    {
        __instance.gameObject.AddComponent<WeaponClashScript>();
    }
}
