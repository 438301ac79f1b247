/*
 * Sends collisions from an attacker's weapon to its WeaponClashScript and checks how the struck
 * player's joint strengths drop and recover. Each test builds a fresh attacker, and each strike
 * lands on the defender's weapon half a metre above its position. Joint indices follow
 * Player.joints: entry 8 is the first arm's elbow and entry 12 the second arm's.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ClashTests
{
    private static readonly Vector3 impulse = new Vector3(0f, 0f, 30f);

    // Impulse 30 scaled by 0.4, then by 3.2 / ln(mass 2 + 1).
    private static readonly float massScaled = 12f * 3.2f / Mathf.Log(3f);

    private readonly Player attacker;

    public ClashTests()
    {
        Host.LoadPlugin();
        attacker = Host.BuildPlayer("Attacker", 0f, 1);
    }

    private Collision Send(Collision collision)
    {
        attacker.weapon.gameObject.SendMessage("OnCollisionEnter", collision);
        return collision;
    }

    private Collision Strike(Player defender, Vector3 hit) => Send(Host.Contact(defender.weapon, hit));

    [Fact]
    public void ClashStaggersTheDefenderThenRestoresOnSchedule()
    {
        Player defender = Host.BuildPlayer("Defender", 2f, 2);
        Strike(defender, impulse);
        JointStrength elbow = defender.joints[8];
        float hit = elbow.currentPercent;
        // Entry 1 is skipped because the clash leaves it at 100.
        Assert.All(defender.joints.Where((j, i) => i != 1), j => Assert.True(j.currentPercent < 100f && j.updateStrengthPercent));
        Time.Advance(0.1f);
        // After 0.1 s the elbow has regained at least one point but is not yet fully back.
        Assert.InRange(elbow.currentPercent, hit + 1f, 99f);
        Time.Advance(1f);
        // By 1.1 s in all, every joint is back at 100 to three decimals.
        Assert.All(defender.joints, j => Assert.Equal(100f, j.currentPercent, 3));
    }

    [Fact]
    public void ClashEarlyExitsLeaveEveryJointAlone()
    {
        Player defender = Host.BuildPlayer("Defender", 2f, 1);
        Collision otherLayer = Host.Contact(defender.weapon, impulse);
        // Each of these collisions hits one early exit: a GameObject off the Weapons layer, no
        // rigidbody, no contacts, the attacker's own weapon, and an impulse of only 4.9.
        otherLayer.gameObject = defender.hip;
        Collision noBody = Host.Contact(defender.weapon, impulse);
        noBody.rigidbody = null;
        Collision noContacts = Host.Contact(defender.weapon, impulse);
        noContacts.contacts = new ContactPoint[0];
        Collision ownWeapon = Host.Contact(attacker.weapon, impulse);
        foreach (Collision collision in new[] { otherLayer, noBody, noContacts, ownWeapon, Host.Contact(defender.weapon, new Vector3(0f, 0f, 4.9f)) })
        {
            Send(collision);
        }
        attacker.weapon.GetComponent<WeaponClashScript>().SetEnable(false);
        Strike(defender, impulse);
        Assert.All(defender.joints.Concat(attacker.joints), j => Assert.Equal(100f, j.currentPercent));

        // A weapon built while MoveEditor is the active scene gets no clash script. The scene is
        // then set back to Main, because SceneManager's state is static and later tests share it.
        SceneManager.LoadScene("MoveEditor");
        Player editing = Host.BuildPlayer("Editing", 4f, 1);
        SceneManager.LoadScene("Main");
        Assert.Null(editing.weapon.GetComponent<WeaponClashScript>());
    }

    // One hand loses the mass-scaled impulse times its distance from the hit, the elbow twice.
    [Fact]
    public void OneHandLosesMoreTheFurtherTheHit()
    {
        Player defender = Host.BuildPlayer("Defender", 2f, 1);
        // The hand is at (2.25, 1.35, 0.4) and the hit at (2.3, 1.85, 0.6), about 0.541 apart. The
        // elbow loses about 2 × 34.95 × 0.541 ≈ 37.8 and ends near 62.2.
        Vector3 hitPoint = Strike(defender, impulse).contacts[0].point;
        float distance = Vector3.Distance(defender.hands[0].transform.position, hitPoint);
        Assert.Equal(100f - 2f * massScaled * distance, defender.joints[8].currentPercent, 3);
    }

    // Hands 0.5 apart scale the impulse by 2 - 0.6; each hand takes half, weighted by the
    // other hand's share of the two distances, so the nearer hand loses more.
    [Fact]
    public void TwoHandsShareTheImpulseByTheOtherHandsDistance()
    {
        Player defender = Host.BuildPlayer("Defender", 2f, 2);
        Vector3 hitPoint = Strike(defender, impulse).contacts[0].point;
        float nearer = Vector3.Distance(defender.hands[0].transform.position, hitPoint);
        float further = Vector3.Distance(defender.hands[1].transform.position, hitPoint);
        // The 0.001 keeps the division finite when both distances are zero. Here distances of
        // 0.541 and 0.770 give the two elbows losses of about 28.7 and 20.2.
        float total = nearer + further + 0.001f;
        Assert.Equal(100f - massScaled * 1.4f * further / total, defender.joints[8].currentPercent, 3);
        Assert.Equal(100f - massScaled * 1.4f * nearer / total, defender.joints[12].currentPercent, 3);
    }

    // Lever (0.3, 0, 0.6) across the level impulse (0, 0, 100) gives torque 30: the hip loses 18,
    // the hip joints and knees 30% of that; the hip's second JointStrength is left alone.
    [Fact]
    public void HipAndLegsLoseByTheLevelTorque()
    {
        Player defender = Host.BuildPlayer("Defender", 2f, 1);
        // Only the level part (0, 0, 100) of the impulse counts; the upward 50 adds nothing.
        Strike(defender, new Vector3(0f, 50f, 100f));
        Assert.Equal(new[] { 82f, 100f, 94.6f, 94.6f, 94.6f, 94.6f },
            defender.joints.Take(6).Select(j => (float)System.Math.Round(j.currentPercent, 3)));
    }
}
