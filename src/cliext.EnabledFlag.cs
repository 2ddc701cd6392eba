/*
 * Holds one process-wide static boolean that starts out true.
 */
namespace cliext
{
    struct EnabledFlag
    {
        static public bool value = true;
    }
}
