namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;

  /// <summary>
  /// A groups service whose groups can be checked in a check list.
  /// </summary>
  public interface ICheckableGroupsDatabaseService<TGroup> : IGroupsDatabaseService<TGroup>
    where TGroup : IGroupBase
    {
    }
}
