/// <summary>
/// Holds the Fody and PropertyChanged weaver versions as string constants.
/// </summary>
internal class FentenexQuavodorCore_ProcessedByFody
{
    internal const string FodyVersion = "6.3.0.0";
    internal const string PropertyChanged = "3.3.1.0";
}
