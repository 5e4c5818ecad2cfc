/// <summary>
/// The ball's motion phases; None, the default, means the ball is at rest.
/// </summary>
public enum BallMovementState
{
    None,
    Flight,
    Bounce,
    Roll,
    FreeFall
}
