using System;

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
        public LevelInfo.WindSpeed WindSpeed { get; set; }
        public LevelInfo.WindOrientation WindOrientation { get; set; }

        public void GenerateWindForce()
        {
            throw new NotImplementedException();
        }

        public void GenerateWindDirection()
        {
            throw new NotImplementedException();
        }

        public void UpdateWindIndicatorUI()
        {
            throw new NotImplementedException();
        }
    }

    public Wind CurrentWind = new Wind();
}
