/*
 * Wraps a non-generic IComparer so it is held in one class instance.
 */
using System.Collections;
using System.Collections.Generic;

namespace cliext
{
    class ComparerHolder
    {
        internal IComparer _Mycomp = default;
        public ComparerHolder(System.Collections.IComparer _Comp)
        {
            _Mycomp = _Comp;
        }
    }
}
