namespace Telbebex.Core.Interfaces.Services
{
  using Telbebex.Core.Interfaces.Model;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Companies service.
  /// </summary>
  public interface ICompaniesService
    {
        /// <summary>
        /// Chooses the company. First company that is found will be returned.
        /// </summary>
        /// <param name="textFilterString">Text filter anywhere in the company name.</param>
        /// <returns>The company.</returns>
        ICompany ChooseCompany(string textFilterString);

        /// <summary>
        /// Chooses the turoperator.
        /// </summary>
        /// <returns>Turoperator.</returns>
        ICompany ChooseTuroperator();

        /// <summary>
        /// Changes the active my company and branch.
        /// </summary>
        void ChangeActivePelneLiaAndBranch();

        /// <summary>
        /// Gets the active locations of the user.
        /// </summary>
        /// <returns>The mothod returns a list where Item1 is the  locaitioin ID, and
        /// Item2 is the locaiton name</returns>
        List<Tuple<int, string>> GetLocationByActiveUser();
    }
}
