/*
 * Tag class with no fields; both constructors do nothing.
 */
namespace cliext
{
    class input_iterator_tag
    {
        public input_iterator_tag(input_iterator_tag A_0)
        {
        }

        public input_iterator_tag()
        {
        }
    }
}
