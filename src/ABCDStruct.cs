/// <summary>
/// Groups four unsigned 32-bit words as one assembly-internal value type.
/// </summary>
internal struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
