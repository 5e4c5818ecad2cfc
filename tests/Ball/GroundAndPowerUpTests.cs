/*
 * Checks ground reactions and power-ups. This covers a FreeBall moved by impulses and stopped by
 * bunker or water, terrain handlers keyed by ground type, bounce and friction from GroundSetting,
 * and power-up arming, effects, consumption and Mulligan. It also checks the tee's course length
 * and facing, and the rainbow trail. Each test resets the player loop on construction and
 * disposal. Tests that need a whole scene call Course.Build, and the others create only the
 * components they call. Profile data such as the power-up inventory and the golfer's hat comes
 * from the persistent service; the hat is put back in a finally block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GroundAndPowerUpTests : IDisposable
{
    public GroundAndPowerUpTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    [Fact]
    public void AFreeBallJumpsAndMovesByImpulsesAndStopsOnBunkerOrWater()
    {
        // TerrainManager is created first so that TerrainManager.Instance exists for the touch
        // calls below.
        new GameObject("TerrainManager", typeof(TerrainManager));
        GameObject go = new GameObject("FreeBall", typeof(Rigidbody), typeof(FreeBall));
        FreeBall ball = go.GetComponent<FreeBall>();
        ball.BunkerFX = new GameObject("Sand", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Rigidbody body = go.GetComponent<Rigidbody>();
        // The body starts kinematic; after Jump and one frame it is no longer kinematic.
        body.isKinematic = true;
        PlayerLoop.Frame();

        ball.Jump();
        ball.Right();
        PlayerLoop.Frame(0.02f);
        Assert.False(body.isKinematic);
        // One 0.02 s frame: Jump adds 500 up and Right adds 200 along z, each times 0.02, and
        // gravity removes 9.81 times 0.02. That gives (0, 10 - 0.1962, 4).
        Assert.Equal(new Vector3(0f, 500f * 0.02f - 9.81f * 0.02f, 200f * 0.02f), body.velocity);
        Assert.True(ball.IsMoving());

        // A bunker touch plays sand, zeroes the velocity and leaves the body kinematic without
        // gravity.
        TerrainManager.Instance.TouchGround(TerrainManager.GroundType.Bunker, go.transform.position);
        Assert.True(ball.BunkerFX.isPlaying);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.True(body.isKinematic && !body.useGravity);

        // After Reset and Up the ball moves again, and a water touch stops it the same way.
        ball.Reset();
        ball.Up();
        PlayerLoop.Frame(0.02f);
        Assert.True(ball.IsMoving());
        TerrainManager.Instance.TouchGround(TerrainManager.GroundType.Water, go.transform.position);
        Assert.True(body.isKinematic);
        Assert.False(ball.IsMoving());
    }

    [Fact]
    public void GroundEventsReachOnlyTheHandlersOfTheirGroundTypeAndAnEffectPlaysOnceAShot()
    {
        Course.Build();
        TerrainManager terrain = TerrainManager.Instance;
        List<string> heard = new List<string>();
        float enteredAt = 0f;
        // The enter handler receives a height, kept to check that the ball came into the rough
        // from above 1.
        TerrainManager.OnEnterHandler enter = height => { heard.Add("enter"); enteredAt = height; };
        terrain.RegisterOnExit(TerrainManager.GroundType.Fairway, () => heard.Add("exit"));
        terrain.RegisterOnEnter(TerrainManager.GroundType.Rough, enter);
        terrain.RegisterOnTouch(TerrainManager.GroundType.Rough, () => heard.Add("touch"));
        terrain.RegisterOnEffect(TerrainManager.GroundType.Rough, p => heard.Add("effect"));
        terrain.RegisterOnTouch(TerrainManager.GroundType.Bunker, () => { throw new InvalidOperationException(); });

        // Over the rough in the air, then down into it and bouncing in it.
        Course.Drive(new Vector3(-25f, 0f, 60f));
        Course.RunToRest();
        // The order is: the fairway exit at takeoff, the rough enter, the first touch with its
        // single effect, and then a further touch.
        Assert.Equal(new[] { "exit", "enter", "touch", "effect", "touch" }, heard.GetRange(0, 5));
        Assert.True(enteredAt > 1f);
        // The effect fires once per shot even though the ball touched the rough several times.
        Assert.Single(heard.FindAll(h => h == "effect"));
        // Only rough touches are heard, so the shot's touch count equals them: every touch of this
        // drive was in the rough.
        Assert.Equal(heard.FindAll(h => h == "touch").Count, terrain.CurrentGround.touchCountThisShot);

        terrain.TouchGround(TerrainManager.GroundType.Bunker, Vector3.zero);
        terrain.UnregisterOnEnter(TerrainManager.GroundType.Rough, enter);
        heard.Clear();
        Course.Place(new Vector3(0f, 0f, 10f));
        // Place resets the touch count for the next shot.
        Assert.Equal(0, terrain.CurrentGround.touchCountThisShot);
        Course.Drive(new Vector3(-25f, 0f, 70f));
        Course.RunToRest();
        // With the enter handler unregistered, the second drive hears exit, touch and effect only.
        Assert.Equal(new[] { "exit", "touch", "effect" }, heard.GetRange(0, 3));
    }

    [Fact]
    public void BounceAndFrictionComeFromTheGroundAndTheHandBrakeSoftensAndBrakes()
    {
        new GameObject("PowerUpManager", typeof(PowerUpManager));
        GroundSetting ground = new GameObject("Fairway").AddComponent<GroundSetting>();
        float upward, forward;

        // At speed -10 the upward bounce is 0.4; the softer -2 keeps 0.8.
        ground.CalculateActualBounciness(false, -10f, out upward, out forward);
        Assert.Equal(0.4f, upward);
        ground.CalculateActualBounciness(false, -2f, out upward, out forward);
        Assert.Equal(0.8f, upward);
        ground.CalculateActualBounciness(true, -10f, out upward, out forward);
        Assert.Equal(0.2f, forward);
        Assert.Equal(0.5f, ground.GetActualFriction());

        // Clears the debug text so that only the hand-brake lines are compared.
        PhysicsDebug.Clear();
        PowerUpManager.Instance.Activate(PowerUpType.HandBrake);
        ground.CalculateActualBounciness(true, -10f, out upward, out forward);
        // The hand brake halves the bounce (forward 0.2 becomes 0.1) and multiplies friction by 20
        // (0.5 becomes 10).
        Assert.Equal(0.1f, upward);
        Assert.Equal(0.1f, forward);
        Assert.Equal(10f, ground.GetActualFriction());
        ground.CalculateActualBounciness(false, -10f, out upward, out forward);
        // The text holds one bounce line and one friction line, with the bounce line first.
        Assert.Equal("\n<Hand Brake reduce bounce 50%>\n<Hand Brake increase friction 20 times>", PhysicsDebug.Info);

        // With AffectedByPowerUps off, the friction is the ground's base 0.5 even though the hand
        // brake is still armed.
        ground.AffectedByPowerUps = false;
        Assert.Equal(0.5f, ground.GetActualFriction());
    }

    [Fact]
    public void GroundInfoResetsToNoGroundAndAGroundTypeReadsWithItsDetail()
    {
        CurrentGroundInfo info = new CurrentGroundInfo();
        info.type = TerrainManager.GroundType.Bunker;
        info.touchCountThisShot = 3;
        info.colliding = true;
        info.layer = 0;
        // Reset sets the layer to the floor layer and not to 0.
        info.Reset();
        Assert.Equal(TerrainManager.GroundType.Unknown, info.type);
        Assert.Equal(0, info.touchCountThisShot);
        Assert.False(info.colliding);
        Assert.Equal(GameConst.kFloorLayer, info.layer);

        Assert.Equal("Unknown", GroundTypeInfo.DefaultValue.ToString());
        GroundTypeInfo rough = new GroundTypeInfo { groundType = TerrainManager.GroundType.Rough };
        Assert.Equal("Rough", rough.ToString());
    }

    [Fact]
    public void PowerUpsArmOneAtATimeAreConsumedIntoTheStatsAndShowOnTheBallAndTheHud()
    {
        Ball ball = Course.Build();
        PowerUpManager powerUps = PowerUpManager.Instance;
        PowerUpInventory inventory = UnityService<PersistentManager>.Instance.ProfilePowerUpInventory;
        HUDController hud = ManagerSingleton<HUDController>.Instance;
        SimulationStats stats = ManagerSingleton<SimulationStats>.Instance;
        ShotReplay replay = new ShotReplay(Time.fixedDeltaTime, ShotReplay.Type.Drive);
        ManagerSingleton<ReplayManager>.Instance.CurrentShotReplay = replay;
        // The quantity before the extra unit is recorded, so returning to it after consuming shows
        // exactly one unit used.
        int before = inventory.GetQuantity(PowerUpType.AirSpin);
        inventory.Add(PowerUpType.AirSpin, 1);

        powerUps.Activate(PowerUpType.PowerShot);
        // Arming AirSpin replaces PowerShot, so the power-shot ratio is back to 1 and both time
        // scales are 0.7.
        powerUps.Activate(PowerUpType.AirSpin);
        Assert.Equal(PowerUpType.AirSpin, powerUps.GetActivatedPowerUp());
        Assert.False(powerUps.IsPowerUpActivated(PowerUpType.PowerShot));
        Assert.Equal(1f, powerUps.GetPowerShotRatio());
        Assert.Equal(0.7f, powerUps.GetFlightTimeScaleMultiplier());
        Assert.Equal(0.7f, powerUps.GetBounceTimeScaleMultiplier());

        // The effect plays the ball's AirSpin particles, shows the HUD indicator at the enum's
        // index and records the power-up in the replay's effect frames.
        powerUps.ActivatePowerUpEffect(PowerUpType.AirSpin);
        Assert.True(Course.Playing(ball.AirSpinFX));
        Assert.True(hud.PowerUpIndicators[(int)PowerUpType.AirSpin].activeSelf);
        Assert.Equal(new[] { PowerUpType.AirSpin }, replay.FXFrames);

        // Consuming takes the unit from the inventory and adds the power-up's name to the stats
        // string.
        powerUps.ConsumeActivatedPowerUps();
        Assert.Equal(before, inventory.GetQuantity(PowerUpType.AirSpin));
        Assert.Equal("AirSpin", stats.GetPowerUpUsedStr());

        powerUps.Activate(PowerUpType.HandBrake);
        // The hand brake gives a bounce time scale of 1.5, and PowerShot on its own gives a ratio
        // of 1.25.
        Assert.Equal(1.5f, powerUps.GetBounceTimeScaleMultiplier());
        powerUps.Activate(PowerUpType.PowerShot);
        Assert.Equal(1.25f, powerUps.GetPowerShotRatio());
        // Passing true also stops the effect, hides the indicator and empties the replay's effect
        // frames.
        powerUps.DeactivateAllAndEffects(true);
        Assert.False(powerUps.HasPowerUpActivated());
        Assert.False(Course.Playing(ball.AirSpinFX));
        Assert.False(hud.PowerUpIndicators[(int)PowerUpType.AirSpin].activeSelf);
        Assert.Empty(replay.FXFrames);

        Course.Drive(new Vector3(0f, 0f, 100f));
        Course.RunToRest();
        // Activated after a finished shot, Mulligan applies at once and is not left armed. It
        // moves the shot's end back to the start (180 from the hole) and appends to the list of
        // used power-ups.
        powerUps.Activate(PowerUpType.Mulligan);
        Assert.False(powerUps.HasPowerUpActivated());
        Assert.True(powerUps.MulliganConsumed);
        Assert.True(stats.MulliganApplied);
        Assert.Equal(new Vector3(0f, 0f, 0f), stats.EndPositionThisShot);
        Assert.Equal(180f, stats.DistanceToHoleThisShot, 3);
        Assert.Equal("AirSpin, Mulligan", stats.GetPowerUpUsedStr());
    }

    [Fact]
    public void TheCourseIsMeasuredFromTheTeeThroughItsMarkersAndTheTeeFacesTheFirstOne()
    {
        Course.Build();
        LongTee tee = LongTee.Instance;
        // The tee at the origin and the hole at (0, 0, 180) give a straight length of 180.
        Assert.Equal(180f, tee.GetCourseLength(), 3);

        // The length counts heights; the tee turns about the vertical only.
        Vector3 marker = new Vector3(30f, 5f, 40f);
        tee.NextMarker.transform.position = marker;
        // With the marker at (30, 5, 40), the length is about 50.25 to the marker plus 143.27 on
        // to the hole, about 193.52.
        Assert.Equal(marker.magnitude + (new Vector3(0f, 0f, 180f) - marker).magnitude, tee.GetCourseLength(), 3);
        tee.UpdateTransfoToMarker();
        // Facing (0.6, 0, 0.8) is the marker's x and z (30, 40) normalised; its height of 5 is
        // ignored.
        Assert.True((tee.transform.forward - new Vector3(0.6f, 0f, 0.8f)).magnitude < 1e-4f);

        GameObject parent = new GameObject("Parent");
        parent.transform.position = new Vector3(1f, 2f, 3f);
        GameObject child = new GameObject("Child");
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.one;
        child.AddComponent<ResetPosition>();
        // The child's local offset of (1, 1, 1) is gone as soon as ResetPosition is added, leaving
        // it at the parent's position.
        Assert.Equal(parent.transform.position, child.transform.position);
    }

    [Fact]
    public void TheRainbowTrailShowsForTheTwoHatsAndHidesWhileAPowerUpIsOn()
    {
        Customization.GolferParts parts = UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts();
        // The hat id is kept and put back in finally, because the profile is not reset between
        // tests.
        int hat = parts.HatId;
        try
        {
            // With hat 1227 the trail is on when the course loads.
            parts.HatId = 1227;
            Ball ball = Course.Build();
            TrailRenderer trail = ball.RainbowTrailActivation.trailComponent;
            Assert.True(trail.enabled);

            // The LuckyBall effect hides the trail, and DeactivateAll shows it again.
            PowerUpManager.Instance.ActivatePowerUpEffect(PowerUpType.LuckyBall, true);
            Assert.False(trail.enabled);
            PowerUpManager.Instance.DeactivateAll();
            Assert.True(trail.enabled);

            parts.HatId = 228;
            // Hat 228 with a new lookup leaves the trail off.
            ball.RainbowTrailActivation.LookForUnicornHat();
            Assert.False(trail.enabled);

            // The course unloads, its power-up manager before the trail.
            List<string> errors = new List<string>();
            // Collects every logged message while the reset unloads the course; none are expected.
            Application.RegisterLogCallback((message, stack, type) => errors.Add(message));
            PlayerLoop.Reset();
            Assert.Empty(errors);
        }
        finally
        {
            // Passing null removes the log callback.
            Application.RegisterLogCallback(null);
            parts.HatId = hat;
        }
    }
}
