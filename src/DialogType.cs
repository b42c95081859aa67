/// <summary>
/// Alert levels passed to Assertion; 3 is an error.
/// </summary>
public class DialogType
{
    public const int Error = 3;
}
