public class LevelVersionAccess
{

    private const int LEVELS_IN_FREE_VERSION = 21;

    public static bool LevelIsAvailable(int index)
    {
#if FREE_VERSION
        return index < LEVELS_IN_FREE_VERSION;
#else
        return true;
#endif
    }
}
