/*
 * Field-less class; any instance is distinguishable only by reference.
 */
namespace cliext
{
    class SentinelNode
    {
        public SentinelNode()
        {
        }
    }
}
