// Replacement for the SmartFox client's ISFSArray: an indexed list of typed values; enumerating it
// gives the values themselves (an SFSObject element comes back as that SFSObject).
using System.Collections;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	public interface ISFSArray : IEnumerable
	{
		int Count { get; }
		int Size();
		SFSDataWrapper GetWrappedElementAt(int index);
		ISFSObject GetSFSObject(int index);
	}
}
