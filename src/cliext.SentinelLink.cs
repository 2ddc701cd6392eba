/*
 * Stateless class whose only member is an empty constructor.
 */
namespace cliext
{
    class SentinelLink
    {
        public SentinelLink()
        {
        }
    }
}
