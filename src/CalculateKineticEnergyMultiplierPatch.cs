using HarmonyLib;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The target is resolved by name at patch time, so a renamed BluntDamageHelpers or method makes
/// patching fail.
/// </summary>
[HarmonyPatch]
public static class CalculateKineticEnergyMultiplierPatch
{
    private const float GLOBAL_BLUNT_MULTIPLIER = 0.33f;
    private const float BODYPART_COMPENSATION = 4f;
    private const float ORGAN_COMPENSATION = 3f;

    // Tell Harmony which method to patch without needing a direct type reference.
    static MethodBase TargetMethod()
    {
        // Resolve the type by name
        System.Type bluntDamageHelpersType = AccessTools.TypeByName("BluntDamageHelpers");
        return AccessTools.Method(bluntDamageHelpersType, "CalculateKineticEnergyMultiplier");
    }

    // Postfix receives the parameters of the target method and the ref to the result.
    static void Postfix(BluntDamageDealer bluntDamageDealer, ref float __result)
    {
        if (bluntDamageDealer == null) return;

        // Zero, negative or NaN results are left as they are.
        if (float.IsNaN(__result) || __result <= 0f)
            return;

        float bodyPartMultiplier = 1f;
        BluntDamageType type = bluntDamageDealer.bluntDamageType;

        if (type == BluntDamageType.Head)
            bodyPartMultiplier = BODYPART_COMPENSATION;
        else if (type == BluntDamageType.Organ)
            bodyPartMultiplier = ORGAN_COMPENSATION;

        // Blunt energy is cut to 33%, head hits to 132% and organ hits to 99% of the game's value.
        float velocityMultiplier = Mathf.Clamp(GLOBAL_BLUNT_MULTIPLIER * bodyPartMultiplier, 0f, 10f);

        __result = __result * velocityMultiplier;
    }
}
