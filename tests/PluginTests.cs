/*
 * Tests that loading the plugin patches game methods and gives weapons a clash component. They
 * also check that the joint tables return modded, legacy and fallback values, and that the blunt
 * kinetic-energy multiplier scales with the dealer's damage kind.
 */
using System.Linq;
using HarmonyLib;
using MoveClasses;
using PlayerHelpers;
using UnityEngine;
using Xunit;

// The stand-in engine's clock and scene are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the plugin loads before every test.
    /// </summary>
    public PluginTests()
    {
        Host.LoadPlugin();
    }

    [Fact]
    public void LoadingPatchesTheGameAndArmsWeapons()
    {
        // Adding or removing a patch changes this expected count of six.
        Assert.Equal(6, Harmony.GetAllPatchedMethods().Count());
        Assert.NotNull(Host.BuildPlayer("Loaded", 0f, 1).weapon.GetComponent<WeaponClashScript>());
    }

    [Fact]
    public void JointTablesGiveTheModsForceAndSpring()
    {
        Assert.Equal(2500f, PlayerJointHelpers.GetMaxForceForJointType(JointType.Head, false));
        // Elbow force is the base 1400 scaled by 0.6; knee spring is 1700 scaled by 1.4.
        Assert.Equal(1400f * 0.6f, PlayerJointHelpers.GetMaxForceForJointType(JointType.Elbow, false));
        Assert.Equal(1700f * 1.4f, PlayerJointHelpers.GetMaxJointSpringForJointType(JointType.RightKnee, false));
    }

    [Fact]
    public void JointTablesLegacyAndFallback()
    {
        // In legacy mode, head force is unlimited and spring is read from the legacy table.
        Assert.Equal(float.MaxValue, PlayerJointHelpers.GetMaxForceForJointType(JointType.Head, true));
        Assert.Equal(PlayerJointHelpers.GetMaxJointSpringForJointTypeLegacy(JointType.Head),
            PlayerJointHelpers.GetMaxJointSpringForJointType(JointType.Head, true));
        // Neck gets 100 for both force and spring.
        Assert.Equal(100f, PlayerJointHelpers.GetMaxForceForJointType(JointType.Neck, false));
        Assert.Equal(100f, PlayerJointHelpers.GetMaxJointSpringForJointType(JointType.Neck, false));
    }

    // The game's value for mass 4 at speed 10 is 2.
    [Fact]
    public void BluntMultiplierFollowsTheDealersKind()
    {
        // Head gives 2 × 0.33 × 4 = 2.64, organ 1.98 and limb 0.66, compared to four decimal
        // places.
        Assert.Equal(2f * 0.33f * 4f, Multiplier(BluntDamageType.Head, 4f), 4);
        Assert.Equal(2f * 0.33f * 3f, Multiplier(BluntDamageType.Organ, 4f), 4);
        Assert.Equal(2f * 0.33f, Multiplier(BluntDamageType.Limb, 4f), 4);
    }

    [Fact]
    public void BluntMultiplierLeavesNoDealerAndNonPositiveValues()
    {
        // With no dealer, the game's value of 2 comes back unscaled.
        Assert.Equal(2f, BluntDamageHelpers.CalculateKineticEnergyMultiplier(null, 4f, 10f));
        Assert.Equal(0f, Multiplier(BluntDamageType.Head, 0f));
        // Non-positive values are not scaled, so mass -4 gives -2, and NaN passes through.
        Assert.Equal(-2f, Multiplier(BluntDamageType.Head, -4f));
        Assert.True(float.IsNaN(Multiplier(BluntDamageType.Head, float.NaN)));
    }

    private static float Multiplier(BluntDamageType kind, float mass)
    {
        // Speed is fixed at 10, so only the dealer's kind and the mass vary.
        return BluntDamageHelpers.CalculateKineticEnergyMultiplier(Host.BuildDealer(kind), mass, 10f);
    }
}
