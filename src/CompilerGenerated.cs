namespace CompilerGenerated
{
	public delegate void bc();
}
