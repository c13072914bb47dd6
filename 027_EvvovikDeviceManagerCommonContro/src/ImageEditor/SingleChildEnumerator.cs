/*
 * Enumerates at most one object: yields the given child once, or nothing when it is null; Current
 * is null before MoveNext and after the end.
 */
using System.Collections;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
	class SingleChildEnumerator : IEnumerator
	{
		readonly int _count;
		readonly object _child;
		int _index = -1;

		internal SingleChildEnumerator(object child)
		{
			_child = child;
			_count = (child == null) ? 0 : 1;
		}

		object IEnumerator.Current
		{
			get { return ((_index == 0) ? _child : null); }
		}

		bool IEnumerator.MoveNext()
		{
			_index++;
			return (_index < _count);
		}

		void IEnumerator.Reset()
		{
			_index = -1;
		}
	}
}
