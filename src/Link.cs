/// <summary>
/// A hash code plus an int Next field.
/// </summary>
internal struct Link
{
    public int HashCode;
    public int Next;
}
