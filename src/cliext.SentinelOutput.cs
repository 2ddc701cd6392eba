/*
 * Empty class with a no-op constructor and no stored data.
 */
namespace cliext
{
    class SentinelOutput
    {
        public SentinelOutput()
        {
        }
    }
}
