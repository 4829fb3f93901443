/*
 * Holds one reader's profile and settings and keeps its loot-collection and puzzle state in step
 * with the server through ReaderManager.CurrentConnection. SyncCollections fetches the account's
 * user data and merges the fully collected, unsynced collections into the entry with this reader's
 * name, or appends a new entry. It then sends the data back and, on success, marks those
 * collections synced. LoadCollections only fetches, and marks the collections the server lists as
 * synced. Both need a linked connection, report through optional callbacks, and post an
 * ItemsSyncedEvent on success. The remaining members track played mini-games, high scores indexed
 * by the MiniGameName value, and the flyer control style.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using PRIVARA.iBook.Client.Networking;
using PRIVARA.iBook.Client.Networking.Models;
using PRIVARA.Common;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.HTTP;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook.UI;

using PRIVARA.iBook.MiniGames.SilverwingFlyer;

namespace PRIVARA.iBook
{
    /// <summary>
    /// A new Reader starts with GuestName as its name.
    /// </summary>
    public static class ReaderConstants
    {
        public static readonly string GuestName = "Guest";
        public static readonly string GuestKey = "GuestReader";
        public static readonly int MaxNumberOfReaders = 10;
        public static readonly string ReadersKey = "Reader";
    }

    public class Reader
    {
        /// <summary>
        /// A new reader is a guest, with its own new settings and loot aggregation objects.
        /// </summary>
        public Reader()
        {
            ReaderName = ReaderConstants.GuestName;
            Settings = new ReaderSettings();
            LootCollections = new LootAggregation();
        }

        public string ReaderEmail { get; set; }
        public string ReaderName { get; set; }
        public int ReaderId { get; set; }
        public ReaderSettings Settings { get; set; }
        public LootAggregation LootCollections { get; set; }

        /// <summary>
        /// Read directly from Settings, with no separate state of its own.
        /// </summary>
        public bool IsInteractionEnabled
        {
            get
            {
                return Settings.InteractionOn;
            }
        }

        /// <summary>
        /// Passes this reader's own name and collections to the private overload.
        /// </summary>
        public void LoadCollections(Action<ResponseMessage> onSuccess = null, Action<ResponseMessage> onFailure = null)
        {
            LoadCollections(ReaderName, LootCollections, onSuccess, onFailure);
        }

        /// <summary>
        /// On a game's first play, it records 0 in PlayedGames, unlocks the last navigated page,
        /// and refreshes the table of contents if one is in the scene. Each later play adds one, so
        /// after three plays the count is 2.
        /// </summary>
        public void PlayGame(MiniGameName game)
        {
            if (!Settings.PlayedGames.ContainsKey(game))
            {
                Settings.PlayedGames.Add(game, 0);
                Settings.UnlockedPages.Add(BookStaticData.Instance.LastNavigatedPageIndex);
                TableOfContentsView toc = GameObject.FindObjectOfType<TableOfContentsView>();
                if (toc != null)
                {
                    toc.RefreshTOC();
                }
            }
            else
            {
                Settings.PlayedGames[game]++;
            }
        }

        public void SyncCollections(Action<ResponseMessage> onSuccess, Action<ResponseMessage> onFailure)
        {
            // When not linked, only onFailure is called; nothing is fetched or sent.
            if (!ReaderManager.CurrentConnection.IsLinked)
            {
                if (onFailure != null)
                {
                    onFailure(new ResponseMessage()
                    {
                        Message = "Not logged on! Log on before syncing accounts."
                    });
                }
                return;
            }
            if (LootCollections == null)
            {
                LootCollections = new LootAggregation();
            }

            // Only collections that are fully collected and not yet synced are sent; partly
            // collected ones are skipped.
            List<LootCollection> collectionsThatNeedSyncing = new List<LootCollection>();
            foreach (LootCollection collections in LootCollections.LootedItems)
            {
                if (collections.data.AllCollected(collections.type) && !collections.data.IsSynced)
                {
                    collectionsThatNeedSyncing.Add(collections);
                }
            }


            // The request is keyed by the current session id alone; LoadCollections builds the
            // same request.
            AuthResponseModel authKey = new AuthResponseModel
            {
                SessionId = ReaderManager.CurrentConnection.AuthSession.AuthResponse.SessionId
            };

            ReaderManager.CurrentConnection.AuthDataService.RetrieveUserData(authKey)
                .Done(x =>
                {
                    UserDataModel userData = x.Content;
                    userData.SessionId = ReaderManager.CurrentConnection.AuthSession.AuthResponse.SessionId;

                    bool found = false;

                    // The name is matched case-sensitively, and every server entry with this name
                    // is updated.
                    foreach (ReaderModel reader in userData.readers)
                    {
                        if (reader.name != ReaderName)
                            continue;

                        found = true;

                        foreach (LootCollection collection in collectionsThatNeedSyncing)
                        {
                            bool set = false;

                            // Names are compared in lower case, and new ones are added in lower
                            // case, so a type whose ToString is "Abc" is stored as "abc".
                            foreach (string confirmedCollection in reader.collections)
                            {
                                if (confirmedCollection.ToLower() == collection.type.ToString().ToLower())
                                {
                                    set = true;
                                }
                            }

                            if (!set)
                            {
                                reader.collections.Add(collection.type.ToString().ToLower());
                            }
                        }

                        // if the server says minkus is freed, take it over
                        if (reader.minkusfreed)
                        {
                            // The server can only set the puzzle flag to true here, never clear
                            // it.
                            Settings.IsMinkusPuzzleComplete = true;
                        }
                    }

                    // With no match, a new entry is added that carries the unsynced collections
                    // and the local puzzle flag.
                    if (!found)
                    {
                        Debug.Log("Reader not found...");
                        // Reader doesn't exist on the server. Let's send them.
                        ReaderModel readerModel = new ReaderModel()
                        {
                            collections = new List<string>(),
                            name = ReaderName,
                            minkusfreed = Settings.IsMinkusPuzzleComplete
                        };

                        foreach (LootCollection collection in collectionsThatNeedSyncing)
                        {
                            readerModel.collections.Add(collection.type.ToString().ToLower());
                        }

                        userData.readers.Add(readerModel);
                    }

                    foreach (ReaderModel readerT in userData.readers)
                    {
                        Debug.Log("readername = " + readerT.name);
                        foreach (string c in readerT.collections)
                        {
                            Debug.Log("has collection " + c);
                        }
                    }


                    // The whole user data object is sent back. Collections are flagged synced only
                    // after the server accepts it, so a failed send leaves them to be picked up by
                    // the next sync.
                    ReaderManager.CurrentConnection.AuthDataService.SendUserData(userData)
                        .Done(y =>
                        {
                            // The server accepted our updated userData.
                            foreach (LootCollection c in collectionsThatNeedSyncing)
                            {
                                c.data.IsSynced = true;
                            }
                            this.PostEvent(new ItemsSyncedEvent());

                            if (onSuccess != null)
                            {
                                onSuccess(Connection.StandardResponse(y.StatusCode));
                            }
                        })
                        .Fail((y) =>
                        {
                            PRIVARADebug.Log(LogLevel.Debug, "Failed to update user data on the server.");
                            if (onFailure != null)
                            {
                                onFailure(Connection.StandardResponse(y.StatusCode));
                            }
                        });
                })
                .Fail(x =>
                {
                    PRIVARADebug.Log(LogLevel.Debug, "Failed to retrieve user data from server.");
                    if (onFailure != null)
                    {
                        onFailure(Connection.StandardResponse(x.StatusCode));
                    }
                });
        }

        // Used when legacy logs on and merges readers together
        public void UpdateReaderAdditively(ReaderModel readerModel)
        {
            if (readerModel.name != ReaderName)
                return;
            if (!Settings.IsMinkusPuzzleComplete)
            {
                Settings.IsMinkusPuzzleComplete = readerModel.minkusfreed;
            }
            foreach (LootCollection lc in LootCollections.LootedItems)
            {
                if (readerModel.collections.Contains(lc.type.ToString().ToLower()))
                {
                    lc.data.IsSynced = true;
                }
            }
        }

        /// <summary>
        /// Fails at once, through onFailure, when there is no link or the aggregation is null.
        /// </summary>
        void LoadCollections(string readerName, LootAggregation collections, Action<ResponseMessage> onSuccess, Action<ResponseMessage> onFailure)
        {
            if (!ReaderManager.CurrentConnection.IsLinked || collections == null)
            {
                if (onFailure != null)
                {
                    onFailure(new ResponseMessage()
                    {
                        Message = "Failed to load collections. Collections are null or you need to log in."
                    });
                }
                return;
            }

            AuthResponseModel authKey = new AuthResponseModel
            {
                SessionId = ReaderManager.CurrentConnection.AuthSession.AuthResponse.SessionId
            };

            ReaderManager.CurrentConnection.AuthDataService.RetrieveUserData(authKey)
                .Done(x =>
                {
                    foreach (ReaderModel reader in x.Content.readers)
                    {
                        if (reader.name != readerName)
                            continue;

                        foreach (string s in reader.collections)
                        {
                            // The parse ignores case, so the lower-case names written by
                            // SyncCollections parse back. A string that names no CollectionType
                            // makes Enum.Parse throw.
                            CollectionType col = (CollectionType)Enum.Parse(typeof(CollectionType), s, true);
                            collections.SetSynced(col);
                        }

                        if (reader.minkusfreed)
                        {
                            Settings.IsMinkusPuzzleComplete = reader.minkusfreed;
                        }
                    }
                    // Posted even when no server entry matched this reader's name.
                    this.PostEvent(new ItemsSyncedEvent());
                    if (onSuccess != null)
                    {
                        onSuccess(Connection.StandardResponse(x.StatusCode));
                    }
                })
                .Fail(x =>
                {
                    PRIVARADebug.Log(LogLevel.Debug, "Failed to retrieve user data from server.");
                    if (onFailure != null)
                    {
                        onFailure(Connection.StandardResponse(x.StatusCode));
                    }
                });
        }

        /// <summary>
        /// Compares entry counts only: with 6 default items and 6 looted entries it returns true,
        /// whatever each entry holds.
        /// </summary>
        public bool HasCollectedAllLoot
        {
            get
            {
                int max = LootCollections.GetDefaultItems().Keys.Count;
                int current = LootCollections.LootedItems.Count;
                return current >= max;
            }
        } 

        /// <summary>
        /// Returns true if the score was improved
        /// </summary>
        /// <param name="newScore"></param>
        /// <returns></returns>
        public bool SetHighScore(MiniGameName minigame, int newScore)
        {
            int index = (int)minigame;
            if (index >= Settings.Scores.Length) // this either means that scores are not updated, or a new one is added
            {
                PRIVARADebug.Log("Reader.SetHighScore", LogLevel.Debug, string.Format("Could not find the game {0}. Adding it.", minigame));
                // create more space and copy to match indexes
                int[] newScores = new int[index + 1];
                for (int i = 0; i < Settings.Scores.Length; i++)
                {
                    newScores[i] = Settings.Scores[i];
                }
                newScores[index] = newScore;
                Settings.Scores = newScores;
                return false;
            }
            int lastScore = Settings.Scores[index];
            if (newScore > lastScore)
            {
                Settings.Scores[index] = newScore;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for a game whose index is past the end of Scores.
        /// </summary>
        public int GetHighScore(MiniGameName minigame)
        {
            int index = (int)minigame;
            if (index >= Settings.Scores.Length)
            {
                return 0;
            }
            return Settings.Scores[index];
        }

        public void SetSWFControlStyle(ControlStyle controlStyle)
        {
            Settings.SilverWingFlyerControlStyle = controlStyle;
        }

        public ControlStyle GetSWFContolStyle()
        {
            return Settings.SilverWingFlyerControlStyle;
        }
    }
}
