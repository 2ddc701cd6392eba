/*
 * Empty marker class; its instances carry no state beyond identity.
 */
namespace cliext
{
    class SentinelKey
    {
        public SentinelKey()
        {
        }
    }
}
