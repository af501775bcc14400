using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.Repositories.Interface
{
    /// <summary>
    /// Deck storage scoped to a user id.
    /// </summary>
    public interface IDeckRepository : IBaseRepository<Deck>
    {
		Task<IEnumerable<Deck>> GetByUserIdAsync(string userId);
        Task<List<string>> GetIdsByUserIdAsync(string userId);
		/// <summary>
		/// Results are keyed by deck id; a deck matches by its name or by being in deckIdsByTags.
		/// </summary>
		Task<Dictionary<string, Deck>> GetByFilterAsync(string filter, IList<string> deckIdsByTags, string userId);
		Task DeleteByIdAsync(string id);
		/// <summary>
		/// Whether the deck can be taken up again by this user.
		/// </summary>
		Task<bool> IsReusableAsync(string deckId, string userId);
		Task<Dictionary<string, Deck>> FilterDecks(Dictionary<string, Deck> allDecks, string constraint, string userId);

		/// <summary>
		/// Runs the search and then invokes the callback so the caller can refresh its list.
		/// </summary>
		void SearchDeck(string deckSearchString, Action filterDeckList);
		Task SelectDefaultDeck();
        Task CreateDefaultFolder();
    }
}
