using System;
using System.Collections.Generic;
using System.Linq;
using TalvoLio.Data.Ping;
using Portal.Core.Domain.Model.Content;
using System.Data;
using log4net;

namespace Portal.Infrastructure.DataAccess
{
	[Obsolete("Please consider using TalvoLio.Data.Ping.PingEntities instead.")]
	public static class ContentRepository
	{
		private static readonly ILog log = LogManager.GetLogger(typeof (ContentRepository));

		/// <summary>
		/// Returns the game of the specified id and language
		/// </summary>
		/// <param name="portalId">The portal id. Use SettingsRepository.Instance.PortalId</param>
		/// <param name="contentId">Content ID of the game</param>
		/// <param name="language">The language code which to retrieve the data with. en, tc or sc</param>
		/// <returns>the Game of the specified id and language</returns>
		public static Game GetGame(int portalId, int contentId, string language)
		{
			using (var entities = new PingEntities())
			{
				var gameDetails = entities.GetGame(contentId, language, portalId).FirstOrDefault();
				if (gameDetails == null) return null;

			    // ContentType 1 selects game prices and 2 selects wallpaper prices in
			    // PortalMasterPrices; the price class comes from the game's own record.
			    var masterPrice = entities.PortalMasterPrices.FirstOrDefault(p => p.PortalID == portalId && p.ContentType == 1 && p.PriceClass == gameDetails.PriceClass);
				// A game without a master price is treated as unavailable: the error is logged and
				// null is returned, the same result as for an unknown content id.
				if (masterPrice == null)
				{
				    log.ErrorFormat("Unable to retrieve master price for portal [{0}] and price class [{1}].",portalId,gameDetails.PriceClass);
                    return null;
				}

				var provider = new Provider() { ID = gameDetails.ProviderID, Name = gameDetails.ProviderCompanyName };

				var contentPrice = new ContentPrice()
				{
					Amount = masterPrice.Price,
					Currency = masterPrice.Currency.Trim(),
					PriceClass = masterPrice.PriceClass
				};

				return new Game()
				{
					ID = gameDetails.ID,
					ContentName = gameDetails.ContentName,
					Provider = provider,
					LanguageCode = language,
					Title = gameDetails.Title,
					Controls = gameDetails.Controls,
					Copyright = gameDetails.Copyright,
					LongDescription = gameDetails.LongDescription,
					ShortDescription = gameDetails.ShortDescription,
                    HowToPlay = gameDetails.HowToPlay,
                    Features = gameDetails.Features,
					Overview = gameDetails.Overview,
                    Price = contentPrice
				};
			}
		}

		/// <summary>
		/// Gets the games count.
		/// </summary>
		/// <param name="portalId">The portal id.</param>
		/// <param name="handsetId">The handset id.</param>
		/// <param name="contentGroup">The content group.</param>
		/// <returns>The content count.</returns>
		public static int GetGamesCount(int portalId, int? handsetId, string contentGroup, bool isAndroidPhone)
		{
			using (var entities = new PingEntities())
			{
				// A null count from the stored procedure, or no row at all, is reported as 0.
				// SingleOrDefault throws if the procedure returns more than one row.
				int? contentsCount = entities.GetGamesCount(portalId, handsetId, contentGroup, "WAP", isAndroidPhone).SingleOrDefault();
				return contentsCount == null ? 0 : contentsCount.Value;
			}
		}
		
		/// <summary>
		/// Gets the provider count.
		/// </summary>
		/// <param name="portalId">The portal id.</param>
		/// <param name="handsetId">The handset id.</param>
		/// <param name="contentGroup">The content group.</param>
		/// <returns>The content count.</returns>
		public static int GetProviderCount(int portalId, int? handsetId, string contentGroup)
		{
			using (var entities = new PingEntities())
			{
				// Same rule as GetGamesCount: a null count or no row gives 0.
				int? contentsCount = entities.GetProviderCount(portalId, handsetId, contentGroup, "WAP").SingleOrDefault();
				return contentsCount == null ? 0 : contentsCount.Value;
			}
		}

		/// <summary>
		/// Returns the games whithin the specified group, sorted by its specified order. 
		/// </summary>
		/// <param name="portalId">The Portal Id</param>
		/// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
		/// <param name="contentGroup">The Group Id</param>
		/// <returns>Games belongs to the specified group of the specified language</returns>
		public static List<Game> GetGamesByGroup(int portalId, int? handsetId, string language, char contentGroup)
		{
			// handsetId is declared nullable but is read with .Value, so passing null throws
			// InvalidOperationException before any query runs. The last argument true asks for the
			// selected-fields result.
			DataSet contentDataSet = StoredProc.Content.GetGames(portalId, "WAP", handsetId.Value, contentGroup, null, null, null, language,true);
			return GetGamesFromDataset(contentDataSet, portalId, language);
		}

		/// <summary>
		/// Returns the games whithin the specified group, sorted by its specified order. 
		/// </summary>
		/// <param name="portalId">The Portal Id</param>
		/// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
		/// <param name="contentGroup">The Group Id</param>
		/// <param name="getAllGameInfo">
		/// A value indicating whether all data of the game are retrieved.
		/// If this value is false, Controls, Copyright, Features, HowToPlay, LongDescription, ShortDescription and Overview 
		/// of the game will not be retrieved.
		/// </param>
		/// <returns>
		/// Games belongs to the specified group of the specified language
		/// </returns>
		public static List<Game> GetGamesByGroup(int portalId, int? handsetId, string language, char contentGroup, bool getAllGameInfo)
		{
			// The flag is inverted, so getAllGameInfo = true passes false and the full game
			// columns come back; false gives the 8-column shape handled in GetGame(DataRow...).
			DataSet contentDataSet = StoredProc.Content.GetGames(portalId, "WAP", handsetId.Value, contentGroup, null, null, null, language, !getAllGameInfo);
			return GetGamesFromDataset(contentDataSet, portalId, language);
		}

	    /// <summary>
		/// Returns the games whithin the specified category, sorted by its specified order. 
		/// </summary>
		/// <param name="portalId">The Portal Id</param>
		/// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
		/// <param name="categoryId">The Category ID</param>
		/// <returns>Games belongs to the specified categroy of the specified language</returns>
		public static List<Game> GetGamesByCategory(int portalId, int? handsetId, string language, int categoryId)
		{
            DataSet contentDataSet = StoredProc.Content.GetGames(portalId, "WAP", handsetId.Value, null, categoryId, null, null, language,true);
			return GetGamesFromDataset(contentDataSet, portalId, language);
		}
		/// <summary>
		/// Returns the games of the specified provider, sorted by its specified order. 
		/// </summary>
		/// <param name="portalId">The Portal Id</param>
		/// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
		/// <param name="providerId">The Provider Id</param>
		/// <returns>Games belongs to the specified group of the specified language</returns>
		public static List<Game> GetGamesByProvider(int portalId, int? handsetId, string language, int providerId)
		{
		    DataSet contentDataSet = StoredProc.Content.GetGames(portalId, "WAP", handsetId.Value, null, null, providerId, null, language,true);
			return GetGamesFromDataset(contentDataSet, portalId, language);
		}

		/// <summary>
		/// Returns the games on the specified keyword search 
		/// </summary>
		/// <param name="portalId">The Portal Id</param>
		/// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
		/// <param name="keyword">The keyword to search</param>
		/// <returns>Games belongs to the specified group of the specified language</returns>
		public static List<Game> GetGamesByKeywordSearch(int portalId, int? handsetId, string language, string keyword)
		{
			DataSet contentDataSet = StoredProc.Content.GetGames(portalId, "WAP", handsetId.Value, null, null, null, keyword, language,true);
			return GetGamesFromDataset(contentDataSet, portalId, language);
		}

		/// <summary>
		/// Gets the games from dataset.
		/// </summary>
		/// <param name="contentDataSet">The content data set.</param>
		/// <param name="portalId">The portal id.</param>
		/// <param name="language">The language.</param>
		/// <returns></returns>
		private static List<Game> GetGamesFromDataset(DataSet contentDataSet, int portalId, string language)
		{
			var games = new List<Game>();
            // Indexing by name returns null if the stored procedure's table is not named "Games",
            // and the foreach then throws NullReferenceException.
            DataTable dataTable = contentDataSet.Tables["Games"];//Games table is the name always exists!

			foreach (DataRow dataRow in dataTable.Rows)
			{
				// Rows that come back as null, for example with no master price, are left out, so
				// the list can be shorter than the table.
				Game game = GetGame(dataRow, portalId, language);
				if (game != null)
					games.Add(game);
			}

			return games;
        }

		/// <summary>
		/// Gets all the groups of the specified language
		/// </summary>
		/// <param name="portalId">The Portal Id</param>
		/// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
		/// <returns>Groups of the specified language</returns>
		public static List<Group> GetAllGroups(int portalId, string language)
		{
			DataSet contentGroupsDataSet = StoredProc.Content.GetAllContentGroups(portalId, language);
			return GetContentGroupsFromDataset(contentGroupsDataSet);
		}

		/// <summary>
		/// Gets the group of the specified language
		/// </summary>
		/// <param name="portalId">The Portal Id</param>
		/// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
		/// <param name="contentGroupId">Content Group Id</param>
		/// <returns>Group of the specified language</returns>
		public static Group GetGroup(int portalId, string language, char contentGroupId)
		{
			DataRow contentGroupRow = StoredProc.Content.GetContentGroup(portalId, contentGroupId, language);
			if (contentGroupRow == null)
				return null;

			return new Group()
			{
				ID = contentGroupRow["ID"].ToString().ToCharArray()[0],
				Name = contentGroupRow["Dspt"].ToString()
			};
		}

		/// <summary>
		/// Gets the content groups from dataset.
		/// </summary>
		/// <param name="contentGroupsDataSet">The content groups data set.</param>
		/// <returns></returns>
		private static List<Group> GetContentGroupsFromDataset(DataSet contentGroupsDataSet)
		{
			var contentGroups = new List<Group>();

			// The table must be named "ContentGroup"; each ID is reduced to its first character as
			// in GetGroup.
			foreach (DataRow contentGroupRow in contentGroupsDataSet.Tables["ContentGroup"].Rows) //ContentGroup table is the name always exists!
			{
				contentGroups.Add(new Group()
				{
					ID = contentGroupRow["ID"].ToString().ToCharArray()[0],
					Name = contentGroupRow["Dspt"].ToString()
				});
			}

			return contentGroups;
		}

		/// <summary>
		/// Gets the provider.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		public static Provider GetProvider(int id)
		{
			DataRow row = StoredProc.Content.GetProvider(id);
			if (row == null)
				return null;
			return new Provider()
			{
				ID = int.Parse(row["ID"].ToString()),
				Name = row["CoName"].ToString()
			};
		}

        /// <summary>
        /// Gets all the available game categories
        /// </summary>
        /// <param name="portalId">The Portal Id</param>
        /// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
        /// <returns></returns>
        public static List<Category> GetAllGameCategories(int portalId, string language)
        {
            DataSet gameCategoriesDataSet = StoredProc.Content.GetAllGameCategories(portalId, language);
            return GetCategoriesFromDataset(gameCategoriesDataSet);
        }

		/// <summary>
		/// Gets the game category.
		/// </summary>
		/// <param name="portalId">The portal id.</param>
		/// <param name="language">The language.</param>
		/// <param name="categoryId">The category id.</param>
		/// <returns></returns>
        public static Category GetGameCategoryByID(int portalId, string language, int categoryId)
		{
            DataRow contentCategoryRow = StoredProc.Content.GetGameCategoryByID(portalId, categoryId, language);
			if (contentCategoryRow == null)
				return null;
			return GetGameCategory(contentCategoryRow);
		}

		/// <summary>
		/// Gets the game categories.
		/// </summary>
		/// <param name="language">The language.</param>
		/// <param name="gameId">The game id.</param>
		/// <returns></returns>
        public static List<Category> GetGameCategories(string language, int gameId)
		{
			DataSet contentCategoryDataSet = StoredProc.Content.GetGameCategories(gameId, language);
			return GetCategoriesFromDataset(contentCategoryDataSet);
		}

		/// <summary>
		/// Gets the categories from dataset.
		/// </summary>
		/// <param name="gameCategoriesDataSet">The game categories data set.</param>
		/// <returns></returns>
        private static List<Category> GetCategoriesFromDataset(DataSet gameCategoriesDataSet)
		{
            var categories = new List<Category>();
			// A null dataset gives an empty list; a dataset without a "Categories" table still
			// throws.
			if (gameCategoriesDataSet != null)
			{
				foreach (DataRow gameCategoryRow in gameCategoriesDataSet.Tables["Categories"].Rows)
				{
					categories.Add(GetGameCategory(gameCategoryRow));
				}
			}

		    return categories;
		}

		/// <summary>
		/// Gets the game category.
		/// </summary>
		/// <param name="gameCategoryRow">The game category row.</param>
		/// <returns></returns>
		private static Category GetGameCategory(DataRow gameCategoryRow)
		{
			// Callers in GetCategoriesFromDataset never pass null, but GetGameCategoryByID relies
			// on its own null check above.
			if (gameCategoryRow == null)
				return null;

		    return new Category
		    {
		        ID = int.Parse(gameCategoryRow["ID"].ToString()),
		        ShortDescription = gameCategoryRow["ShortDescription"].ToString()
            };
		}

		/// <summary>
		/// Gets the wallpaper.
		/// </summary>
		/// <param name="portalId">The portal id.</param>
		/// <param name="contentId">Content ID of the wallpaper</param>
		/// <param name="language">The language.</param>
		/// <returns></returns>
		public static Wallpaper GetWallpaper(int portalId, int contentId, string language)
		{
			using (var entities = new PingEntities())
			{
                GetWallpaper_Result wallpaperDetails = entities.GetWallpaper(contentId, language, portalId).FirstOrDefault();
				if (wallpaperDetails == null) return null;

                var masterPrice = entities.PortalMasterPrices.FirstOrDefault(p => p.PortalID == portalId && p.ContentType == 2 && p.PriceClass == wallpaperDetails.PriceClass);
                // Unlike GetGame, a missing wallpaper master price returns null without logging.
                if (masterPrice == null) return null;

                var provider = new Provider() { ID = wallpaperDetails.ProviderID, Name = wallpaperDetails.ProviderCompanyName };

                var contentPrice = new ContentPrice
                {
                    Amount = masterPrice.Price,
                    Currency = masterPrice.Currency,
                    PriceClass = masterPrice.PriceClass
                };

                return new Wallpaper()
                {
                    ID = wallpaperDetails.ID,
                    ContentName = wallpaperDetails.ContentName,
                    Provider = provider,
                    LanguageCode = language,
                    Title = wallpaperDetails.Title,
                    Copyright = wallpaperDetails.Copyright,
                    Description = wallpaperDetails.Description,
                    Price = contentPrice
                };
			}
		}

		/// <summary>
		/// Gets all wallpaper.
		/// </summary>
		/// <param name="portalId">The portal id.</param>
		/// <param name="language">The language.</param>
		/// <returns></returns>
		public static List<Wallpaper> GetAllWallpaper(int portalId, string language)
		{
			// The wallpaper list is always fetched for the "WAP" channel and content group 'M'.
			DataSet wallpaperDataSet = StoredProc.Content.GetWallpapers(portalId, "WAP", 'M', null, null, language);

			var wallpapers = new List<Wallpaper>();
			foreach(DataRow wallpaperDatarow in wallpaperDataSet.Tables["Wallpapers"].Rows)
			{
				Wallpaper wallpaper = GetWallpaper(wallpaperDatarow, portalId, language);
				if (wallpaper != null)
					wallpapers.Add(wallpaper);
			}
			return wallpapers;
		}

		#region Helper Methods
		/// <summary>
		/// Retrieves the Game's data
		/// </summary>
		/// <param name="gameDataRow"></param>
		/// <param name="language">The laguage code which to retrieve the data with. en, tc or sc</param>
		/// <param name="portalId">The Portal Id</param>	/// <returns>Data of the game</returns>
		private static Game GetGame(DataRow gameDataRow, int portalId, string language)
		{
			if (gameDataRow == null)
				return null;

			Provider provider = new Provider()
			{
				ID = int.Parse(gameDataRow["ProviderID"].ToString()),
				Name = gameDataRow["ProviderCompanyName"].ToString()
            };

		    PortalMasterPrice masterPrice = null;
            // A new PingEntities context is opened for every row, so a list of N games makes N
            // separate master price queries.
            using (var entities = new PingEntities())
		    {
                // Field<string> returns null for DBNull, and the comparison in the query then
                // matches no price class.
                string priceClass = gameDataRow.Field<string>("PriceClass");
                masterPrice = entities.PortalMasterPrices.FirstOrDefault(p => p.PortalID == portalId && p.ContentType == 1 && p.PriceClass == priceClass);
                // A game row with no master price for its price class is dropped from the list and
                // nothing is logged, unlike the single-game GetGame, which logs an error.
                if (masterPrice == null) 
                    return null;
		    }

            ContentPrice contentPrice = new ContentPrice
		    {
		        Amount = masterPrice.Price,
		        Currency = masterPrice.Currency,
		        PriceClass = masterPrice.PriceClass
		    };
            
		    if (gameDataRow.Table.Columns.Count == 8) //This means that we are requesting for selected fields
			{
				return new Game()
				{
					ID = int.Parse(gameDataRow["ID"].ToString()),
					ContentName = gameDataRow["ContentName"].ToString(),
					Provider = provider,
					LanguageCode = language,
					Title = gameDataRow["Title"].ToString(),
					Price = contentPrice
                };
			}
			else
			{
				return new Game()
				{
					ID = int.Parse(gameDataRow["ID"].ToString()),
					ContentName = gameDataRow["ContentName"].ToString(),
					Provider = provider,
					LanguageCode = language,
					Title = gameDataRow["Title"].ToString(),
					Controls = gameDataRow["Controls"].ToString(),
					Copyright = gameDataRow["Copyright"].ToString(),
					Features = gameDataRow["Features"].ToString(),
					HowToPlay = gameDataRow["HowToPlay"].ToString(),
					LongDescription = gameDataRow["LongDescription"].ToString(),
					ShortDescription = gameDataRow["ShortDescription"].ToString(),
					Overview = gameDataRow["Overview"].ToString(),
                    Price = contentPrice
				};
			}
		}

		/// <summary>
		/// Gets the wallpaper.
		/// </summary>
		/// <param name="wallpaperDataRow">The wallpaper data row.</param>
		/// <param name="portalId">The portal id.</param>
		/// <param name="language">The language.</param>
		/// <returns></returns>
		private static Wallpaper GetWallpaper(DataRow wallpaperDataRow, int portalId, string language)
		{
			if (wallpaperDataRow == null)
				return null;

			Provider provider = new Provider()
			{
				ID = int.Parse(wallpaperDataRow["ProviderID"].ToString()),
				Name = wallpaperDataRow["ProviderCompanyName"].ToString()
			};

            ContentPrice contentPrice = null;
		    // The wallpaper's own price wins only when both amount and currency are non-empty and
		    // the amount parses to a non-zero number; an amount of 0 or a blank currency falls
		    // through to the master price table. A non-numeric amount throws rather than falling
		    // back.
		    if (!string.IsNullOrEmpty(wallpaperDataRow["SpecificPriceAmount"].ToString()) && !string.IsNullOrEmpty(wallpaperDataRow["SpecificPriceCurrency"].ToString()) && double.Parse(wallpaperDataRow["SpecificPriceAmount"].ToString()) != 0) //Uses the wallpaper's specific pricing 
		    {
		        contentPrice = new ContentPrice
		        {
		            Amount = decimal.Parse(wallpaperDataRow["SpecificPriceAmount"].ToString()),
		            Currency = wallpaperDataRow["SpecificPriceCurrency"].ToString(),
		            PriceClass = wallpaperDataRow["PriceClass"].ToString()
		        };
		    }
		    else //Uses Pricing Mapping
		    {
		        using (var entities = new PingEntities())
		        {
                    string priceClass = wallpaperDataRow["PriceClass"].ToString();
                    PortalMasterPrice masterPrice = entities.PortalMasterPrices.FirstOrDefault(p => p.PortalID == portalId && p.ContentType == 2 && p.PriceClass == priceClass);
                    // With no master price for this portal and price class the wallpaper is
                    // skipped, so GetAllWallpaper leaves it out of the list rather than showing it
                    // without a price.
                    if (masterPrice == null)
                        return null;

                    contentPrice = new ContentPrice
		            {
                        Amount = masterPrice.Price,
                        Currency = masterPrice.Currency,
                        PriceClass = masterPrice.PriceClass
		            };
		        }
		    }

            return new Wallpaper()
		    {
                ID = int.Parse(wallpaperDataRow["ID"].ToString()),
                ContentName = wallpaperDataRow["ContentName"].ToString(),
                Provider = provider,
                LanguageCode = language,
                Title = wallpaperDataRow["Title"].ToString(),
                Copyright = wallpaperDataRow["Copyright"].ToString(),
				Description = wallpaperDataRow["Description"].ToString(),
                Price = contentPrice
		    };
		}

		/// <summary>
		/// Determines whether the Content name's language code is the same as the one selected
		/// </summary>
		/// <returns>
		/// Returns true or false
		/// </returns>
		private static bool IsContentNameLanguageCodeSameAsSelectedLanguage(string contentName, string language)
		{
			//Content names
			//-en 
			//-tc
			//-sc

			if (contentName.Length > 3) // 3 refers to -en, -tc, -sc
			{
				// A language other than en, tc or sc also counts as matching, through the final
				// return true.
				if (language == "en" || language == "tc" || language == "sc")
				{
					if (language == "en")
					{
						// English matches any name that does not end in -tc or -sc, so unsuffixed
						// names and names ending in -en both count as English. Example: "Racer-tc"
						// is false for "en", and "Racer" is true.
						if (contentName.Substring(contentName.Length - 3, 3).ToLower() == "-tc" ||
						    contentName.Substring(contentName.Length - 3, 3).ToLower() == "-sc")
						{
							//do nothing!
						}
						else
						{
							return true;
						}
					}
					else
					{
						// The comparison is case-insensitive only on the name side; "TC" as
						// language becomes "-TC" and never matches the lower-cased suffix.
						language = "-" + language;
						if (contentName.Substring(contentName.Length - 3, 3).ToLower() == language)
						{
							return true;
						}
					}
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
