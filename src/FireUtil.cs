/*
 * Global tallies: how many objects burn, and which enabled ones don't.
 */
using System.Collections.Generic;

public class FireUtil
{
    public static int OnFireCount = 0;
    public static List<IFireable> Fireables = new List<IFireable>();
}
