/// <summary>
/// The kind of arithmetic a test asks: division or multiplication.
/// </summary>
public enum Mode {DIVISION, MULTIPLICATION}
