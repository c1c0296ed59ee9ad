// Replacement for the SmartFox client's request base (IRequest, BaseRequest): a request knows its
// wire action and builds its parameters when SmartFox.Send sends it.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public interface IRequest
	{
	}

	public abstract class BaseRequest : IRequest
	{
		internal abstract short Action { get; }

		/// <summary>Throws ArgumentException when the request cannot be sent as given.</summary>
		internal abstract ISFSObject BuildParams(SmartFox sfs);
	}
}
