/*
 * Fills _Count wide characters with _Ch and returns _First; a count of zero writes nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    internal class char_traits
    {
        internal static unsafe char* assign(char* _First, uint _Count, [MarshalAs(UnmanagedType.U2)] char _Ch)
        {
			char* ptr = _First;
			if (0u < _Count)
			{
				do
				{
					*ptr = _Ch;
					ptr++;
					_Count--;
				}
				while (_Count > 0u);
			}
			return _First;
        }
	}
}
