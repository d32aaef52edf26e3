/*
 * Names five outcomes of comparing two scopes, numbered zero through four.
 */
namespace Dravotro.Core.Scope
{
    public enum ScopeComparison
    {
        Connected = 0,
        Matching = 1,
        Unrelated = 2,
        Subscope = 3,
        Superscope = 4,
    }
}
