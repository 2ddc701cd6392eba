/*
 * Empty marker type; constructing it has no effect beyond allocation.
 */
namespace cliext
{
    class SentinelMarker
    {
        public SentinelMarker()
        {
        }
    }
}
