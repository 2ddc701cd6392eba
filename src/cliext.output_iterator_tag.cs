/*
 * Stateless tag type; the copy constructor stores nothing from its input.
 */
namespace cliext
{
    class output_iterator_tag
    {
        public output_iterator_tag(output_iterator_tag A_0)
        {
        }

        public output_iterator_tag()
        {
        }
    }
}
