using HarmonyLib;
using PlayerHelpers;
using MoveClasses;

[HarmonyPatch(typeof(PlayerJointHelpers))]
public static class PlayerJointHelpersPatch
{
    /// <summary>
    /// Replaces the game's joint force table entirely; legacy joints get unlimited force.
    /// </summary>
    [HarmonyPatch("GetMaxForceForJointType")]
    [HarmonyPrefix]
    public static bool GetMaxForceForJointType_Prefix(JointType jointType, bool legacy, ref float __result)
    {
        // Arms and legs are scaled by 0.6, e.g. shoulder and elbow 1400 become 840 and wrists 300
        // become 180.
        float scapulaforeshoulderdivisor = 0.6f;
        float globalMultiplier = 1f;

        // Run your own logic instead
        if (legacy)
        {
            __result = float.MaxValue;
            return false; // Skip original
        }

        // Joint types not listed fall back to 100.
        float jointforce = 100;

        switch (jointType)
        {
            case JointType.Head:
                jointforce = 2500;
                break;
            case JointType.LowerWaist:
            case JointType.UpperWaist:
                jointforce = 1500 * globalMultiplier;
                break;
            case JointType.Pelvis:
            case JointType.WholeBody:
                jointforce = 1500 * globalMultiplier;
                break;
            case JointType.Scapula:
                jointforce = 150;
                break;

            case JointType.Shoulder:
                jointforce = 1400 * scapulaforeshoulderdivisor;
                break;
            case JointType.Elbow:
                jointforce = 1400 * scapulaforeshoulderdivisor;
                break;

            case JointType.LeftHip:
            case JointType.RightHip:
                jointforce = 800 * scapulaforeshoulderdivisor;
                break;
            case JointType.LeftKnee:
            case JointType.RightKnee:
                jointforce = 646 * scapulaforeshoulderdivisor;
                break;

            case JointType.LeftAnkle:
            case JointType.RightAnkle:
                jointforce = 476 * scapulaforeshoulderdivisor;
                break;

            case JointType.LeftWrist:
            case JointType.RightWrist:
                jointforce = 300 * scapulaforeshoulderdivisor;
                break;
        }

        __result = jointforce;
        return false; // Skip original
    }


    [HarmonyPatch("GetMaxJointSpringForJointType")]
    [HarmonyPrefix]
    public static bool GetMaxJointSpringForJointType_Prefix(JointType jointType, bool legacy, ref float __result)
    {
        float scapulaforeshoulderdivisor = 1.4f;
        float globalMultiplier = 1f;

        // Run your own logic instead
        if (legacy)
        {
            __result = PlayerJointHelpers.GetMaxJointSpringForJointTypeLegacy(jointType);
            return false; // Skip original
        }

        // Joint types not listed fall back to a spring of 100.
        float jointSpring = 100;

        switch (jointType)
        {
            case JointType.Head:
                jointSpring = 10000;
                break;
            case JointType.LowerWaist:
            case JointType.UpperWaist:
            case JointType.Pelvis:
            case JointType.WholeBody:
                jointSpring = 10000 * globalMultiplier;
                break;
            case JointType.Scapula:
                jointSpring = 1000;
                break;

            case JointType.Shoulder:
            case JointType.Elbow:
                jointSpring = 7000 * scapulaforeshoulderdivisor;
                break;

            case JointType.LeftHip:
            case JointType.RightHip:
                jointSpring = 4000 * scapulaforeshoulderdivisor;
                break;
            case JointType.LeftKnee:
            case JointType.RightKnee:
                jointSpring = 1700 * scapulaforeshoulderdivisor;
                break;

            case JointType.LeftAnkle:
            case JointType.RightAnkle:
                jointSpring = 1700 * scapulaforeshoulderdivisor;
                break;

            case JointType.LeftWrist:
            case JointType.RightWrist:
                jointSpring = 1000 * scapulaforeshoulderdivisor;
                break;
        }

        __result = jointSpring;
        return false; // Skip original
    }

}
