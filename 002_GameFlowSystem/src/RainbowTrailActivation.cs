/*
 * Turns a trail renderer on or off from the golfer's hat: on when the hat id is one of two listed
 * values, off otherwise. The hat comes from the profile customization in normal play and from the
 * replay's stored customization during a replay. Activating a power-up turns the trail off, and
 * ending one checks the hat again.
 */
using UnityEngine;

public class RainbowTrailActivation : MonoBehaviour {
    public TrailRenderer trailComponent;

	// Use this for initialization
	void Start () {
        ManagerSingleton<PowerUpManager>.Instance.EnablePowerUp += EnablePowerUp;
        ManagerSingleton<PowerUpManager>.Instance.DisablePowerUp += DisablePowerUp;
		LookForUnicornHat();
	}

    void OnDestroy()
    {
        // The power-up manager may be destroyed first when the scene unloads.
        if (ManagerSingleton<PowerUpManager>.Instance != null)
        {
            ManagerSingleton<PowerUpManager>.Instance.EnablePowerUp -= EnablePowerUp;
            ManagerSingleton<PowerUpManager>.Instance.DisablePowerUp -= DisablePowerUp;
        }
    }

    /// <summary>
    /// Can only switch off a trail that is already enabled, so passing true never turns a disabled
    /// trail on; LookForUnicornHat is what turns it on.
    /// </summary>
    public void EnableRainbowTrail(bool enable)
    {
        if (trailComponent != null)
        {
            if (trailComponent.enabled == true)  // only want to change what the trail is doing if it should be on!
            {
                trailComponent.enabled = enable;
            }
        }
    }

    void EnablePowerUp(PowerUpType powerUpType)
    {
        EnableRainbowTrail(false);
    }

    void DisablePowerUp()
    {
        LookForUnicornHat();
    }

    public void LookForUnicornHat()
    {
        if (trailComponent != null)
        {
            bool trailOn = false;
            Customization.GolferParts golferParts;
            if (!UnityService<TransientDataManager>.Instance.IsReplay())
            {
                golferParts = UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts();
            }
            else
            {
                {
                    golferParts = UnityService<TransientDataManager>.Instance.CurrentLevelReplay.GolferCustomization.PlayerParts;
                }
            }
            // With no golfer parts the trail stays off.
            if (golferParts != null)
            {
                if (golferParts.HatId == 229 ||
                   golferParts.HatId == 1227)
                {
                    trailOn = true;
                }
            }
            trailComponent.enabled = trailOn;
        }
    }
}
