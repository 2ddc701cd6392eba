/*
 * Empty tag type; its copy constructor ignores the argument it receives.
 */
namespace cliext
{
    class _Int_iterator_tag
    {
        public _Int_iterator_tag(_Int_iterator_tag A_0)
        {
        }

        public _Int_iterator_tag()
        {
        }

    }
}
