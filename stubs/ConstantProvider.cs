// Stand-in for the host program's constant provider, which hides the script's memory bank
// constants. Nothing is decoded here: the stand-in returns the number it is given.

/// <summary>
/// Hands out the constants of the device scripts.
/// </summary>
public static class ConstantProvider
{
    public static int ce(int n)
    {
        return n;
    }
}
