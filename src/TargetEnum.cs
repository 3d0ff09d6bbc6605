/// <summary>
/// Which follow camera setting a CameraControl's value is added to.
/// </summary>
public enum TargetEnum { Distance, Height, Rotation }
