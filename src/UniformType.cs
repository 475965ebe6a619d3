/// <summary>
/// Which uniform a side wears: none, forma1 or forma2.
/// </summary>
public enum UniformType
{
    none, forma1, forma2
}
