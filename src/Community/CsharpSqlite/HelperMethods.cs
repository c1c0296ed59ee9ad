/*
 * Always reports false, so callers never take the medium-trust path.
 */
namespace Community.CsharpSqlite
{
  internal static class HelperMethods
  {
    public static bool IsRunningMediumTrust()
    {
      return false;
    }
  }
}
