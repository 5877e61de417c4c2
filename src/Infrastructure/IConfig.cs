/*
 * Supplies one read-only string setting, DirectoryDB, from whatever class implements it.
 */
namespace MobileEltaRaSale.Infrastructure
{
	public interface IConfig
	{
		string DirectoryDB { get; }
	}
}
