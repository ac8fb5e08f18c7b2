namespace MazeMovement
{
    /// <summary>
    /// What the runner is doing, as the physics reports it and the animator, camera and sounds follow it.
    /// </summary>
    public enum CharacterState
    {
        idle,
        intro,
        running,
        sprinting,
        sliding,
        jumpingUp,
        fallingDown,
        stumbling,
        stungDeath,
        tubeSliding,
        sideways,
        corneringLeft,
        corneringRight,
        runningWallLeft,
        runningWallRight,
        jumpingUpWallrunLeft,
        jumpingUpWallrunRight,
        slipperySlopeUp,
        slipperySlopeDown,
    }
}
