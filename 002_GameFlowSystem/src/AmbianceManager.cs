using UnityEngine;

/// <summary>
/// The hole's ambiance, among it the current wind.
/// </summary>
public class AmbianceManager : ManagerSingleton<AmbianceManager>
{
    /// <summary>
    /// The wind of the hole: its speed class and orientation, from which its force and direction
    /// are drawn.
    /// </summary>
    public class Wind
    {
        // Each speed class spans this much force: Low 0-5, Medium 5-10, High 10-15 (None: no wind).
        private const float kForcePerSpeed = 5f;

        // The direction drawn strays from the orientation by up to this much on each side.
        private const float kDirectionSpread = 0.2f;

        public LevelInfo.WindSpeed WindSpeed { get; set; }
        public LevelInfo.WindOrientation WindOrientation { get; set; }
        public float Force;
        public Vector3 Direction;

        public void GenerateWindForce()
        {
            float max = (int)WindSpeed * kForcePerSpeed;
            Force = WindSpeed == LevelInfo.WindSpeed.None ? 0f : Random.Range(max - kForcePerSpeed, max);
        }

        /// <summary>
        /// North is +z, East +x; orientation None gives no direction.
        /// </summary>
        public void GenerateWindDirection()
        {
            if (WindOrientation == LevelInfo.WindOrientation.None)
            {
                Direction = Vector3.zero;
                return;
            }
            float angle = ((int)WindOrientation - 1) * Mathf.PI / 4f + Random.Range(-kDirectionSpread, kDirectionSpread);
            Direction = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle));
        }

        public void UpdateWindIndicatorUI()
        {
            if (Instance.WindIndicatorLabel != null)
            {
                Instance.WindIndicatorLabel.text = Force.ToString("F0") + " " + WindOrientation;
            }
        }
    }

    public UILabel WindIndicatorLabel;

    public Wind CurrentWind = new Wind();
}
