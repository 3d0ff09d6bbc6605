/// <summary>
/// Mouse inputs a CameraControl can be bound to, for example ScrollWheel.
/// </summary>
public enum MouseCodeEnum { None, X, Y, ScrollWheel }
