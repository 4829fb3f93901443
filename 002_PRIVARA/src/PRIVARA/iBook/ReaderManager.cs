/*
 * Keeps the named readers, the guest and which of them is current in static fields, which are read
 * lazily from an IStorage and written back by UpdatePrefs after each change. Named readers are
 * stored by their position in the list and the guest under its own key. Which reader is current
 * lives only in memory, so each run begins with the guest. Account calls go through one shared
 * MasterConnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PRIVARA.Common.BI;
using PRIVARA.Common.Storage;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook.Client.Networking;
using PRIVARA.iBook.Client.Networking.Models;
using UnityEngine;

namespace PRIVARA.iBook
{
    /// <summary>
    /// The book's readers: up to MaxNumberOfReaders named readers and the guest, the current one
    /// among them, and the account connection they share. Readers are stored in the preferences,
    /// each under ReadersKey and its position, the guest under GuestKey, and read on first use.
    /// </summary>
    public static class ReaderManager
    {
        private static readonly IStorage _storage = new PreferencesStorage();

        /// <summary>
        /// LoadPrefs fills this and _guestReader together, and neither is ever set back to null, so
        /// storage is read once, whichever of Readers and GuestReader is read first.
        /// </summary>
        private static List<Reader> _readers;
        private static Reader _guestReader;
        /// <summary>
        /// Null until it is first read or set. The guest is told apart from the named readers by
        /// reference.
        /// </summary>
        private static Reader _currentReader;
        private static float _timeLastPageLoad;

        static ReaderManager()
        {
            CurrentConnection = new MasterConnection();
        }

        public static MasterConnection CurrentConnection { get; set; }

        /// <summary>
        /// The named readers, without the guest.
        /// </summary>
        public static List<Reader> Readers
        {
            get
            {
                if (_readers == null)
                {
                    LoadPrefs();
                }
                // The live list is returned, so changes made through it reach storage only at the
                // next UpdatePrefs.
                return _readers;
            }
        }

        /// <summary>
        /// The guest until another reader is set.
        /// </summary>
        public static Reader CurrentReader
        {
            get
            {
                if (_currentReader == null)
                {
                    _currentReader = GuestReader;
                }
                return _currentReader;
            }
        }

        private static Reader GuestReader
        {
            get
            {
                if (_guestReader == null)
                {
                    LoadPrefs();
                }
                return _guestReader;
            }
        }

        public static int SecondsSinceLastPageLoad
        {
            // Before SetTimeLastPageLoad has run, the stored time is 0, so this gives the time
            // since startup; the cast truncates, so 12.9 seconds gives 12.
            get { return (int)(Time.realtimeSinceStartup - _timeLastPageLoad); }
        }

        /// <summary>
        /// Adds a reader by a name no other reader has, while there are fewer than
        /// MaxNumberOfReaders; false when it is not added.
        /// </summary>
        public static bool CreateReader(string readerName)
        {
            if (string.IsNullOrEmpty(readerName) || GetReader(readerName) != null || Readers.Count >= ReaderConstants.MaxNumberOfReaders)
            {
                PRIVARADebug.Log("ReaderManager.CreateReader", LogLevel.Warning, "Reader '{0}' not created: the name is empty or taken, or there are {1} readers already.", readerName, Readers.Count);
                return false;
            }

            // Ids run one above the highest in use: with ids 1, 2 and 3, deleting 2 and adding
            // gives 4, while deleting 3 and adding gives 3 again.
            Readers.Add(new Reader
            {
                ReaderName = readerName,
                ReaderId = Readers.Count == 0 ? 1 : Readers.Max(x => x.ReaderId) + 1
            });
            UpdatePrefs();
            TRCBI.SendNewReaderAdded();
            return true;
        }

        public static Reader GetReader(string readerName)
        {
            return Readers.Find(x => x.ReaderName == readerName);
        }

        /// <summary>
        /// The guest becomes current when the current reader is deleted.
        /// </summary>
        public static void DeleteReader(string readerName)
        {
            Reader reader = GetReader(readerName);
            if (reader == null)
            {
                return;
            }

            Readers.Remove(reader);
            if (reader == _currentReader)
            {
                _currentReader = GuestReader;
            }
            UpdatePrefs();
        }

        public static void DeleteCurrentReader()
        {
            // With the guest current, its name is looked up among the named readers, which do not
            // hold the guest, so nothing is deleted unless a named reader shares that name.
            DeleteReader(CurrentReader.ReaderName);
        }

        public static void DeleteAllReaders()
        {
            Readers.Clear();
            _currentReader = GuestReader;
            UpdatePrefs();
        }

        public static void SetCurrentReader(string readerName)
        {
            Reader reader = GetReader(readerName);
            if (reader == null)
            {
                PRIVARADebug.Log("ReaderManager.SetCurrentReader", LogLevel.Warning, "There is no reader '{0}'.", readerName);
                return;
            }

            _currentReader = reader;
            // Which reader is current is not stored, so this only writes the readers as they are
            // now.
            UpdatePrefs();
        }

        public static void SetGuestReader()
        {
            _currentReader = GuestReader;
            UpdatePrefs();
        }

        /// <summary>
        /// Gives the current reader back what was last stored for it, dropping later changes.
        /// </summary>
        public static void CopyCurrentReaderFromTemp()
        {
            if (CurrentReader == GuestReader)
            {
                // Both fields get the same object, so the reference check above still finds the
                // guest current; with nothing stored, the guest starts anew.
                _guestReader = _currentReader = Load(ReaderConstants.GuestKey) ?? new Reader();
                return;
            }

            int index = Readers.IndexOf(CurrentReader);
            // The stored copy is used only when it has the same name, so a reader whose key holds
            // another reader's data, or a renamed one not yet stored, is left as it is in memory.
            Reader stored = Load(ReaderConstants.ReadersKey + index);
            if (stored != null && stored.ReaderName == CurrentReader.ReaderName)
            {
                Readers[index] = _currentReader = stored;
            }
        }

        /// <summary>
        /// Logs in to the account; the current reader keeps its email.
        /// </summary>
        public static void LinkAccount(string email, string password, Action<ResponseMessage> onSuccess, Action<ResponseMessage> onFailure)
        {
            CurrentConnection.Link(email, password, response =>
            {
                // CurrentReader is read when the response arrives, so the email goes to whoever is
                // current then, which may not be the reader that was current at the call.
                CurrentReader.ReaderEmail = email;
                UpdatePrefs();
                if (onSuccess != null)
                {
                    onSuccess(response);
                }
            }, onFailure);
        }

        public static void UnlinkAccount(Action<ResponseMessage> onSuccess, Action<ResponseMessage> onFailure)
        {
            CurrentConnection.Unlink(onSuccess, onFailure);
        }

        public static void RegisterAccount(string email, string knownAs, string fullName, string password, Action<ResponseMessage> onSuccess, Action<ResponseMessage> onFailure)
        {
            CurrentConnection.Create(email, knownAs, fullName, password, onSuccess, onFailure);
        }

        /// <summary>
        /// Asks the server to keep the session for timeOut seconds.
        /// </summary>
        public static void ExtendTimeOut(int timeOut)
        {
            var model = new AuthRequestModel
            {
                SessionId = CurrentConnection.AuthSession.AuthResponse.SessionId,
                Timeout = timeOut
            };

            CurrentConnection.AuthDataService.KeepAlive(model)
                .Done(x => PRIVARADebug.Log("ReaderManager.ExtendTimeOut", LogLevel.Info, "Session kept for {0} seconds.", timeOut))
                .Fail(x => PRIVARADebug.Log("ReaderManager.ExtendTimeOut", LogLevel.Warning, Connection.StandardResponse(x.StatusCode).Message));
        }

        /// <summary>
        /// Stores every reader and the guest.
        /// </summary>
        public static void UpdatePrefs()
        {
            // Covers every key up to MaxNumberOfReaders, so a shrunk list leaves nothing stale:
            // with three stored and the second deleted, keys 0 and 1 get the first and third
            // readers, and key 2 is removed.
            for (int i = 0; i < ReaderConstants.MaxNumberOfReaders; i++)
            {
                if (i < Readers.Count)
                {
                    _storage.Set(ReaderConstants.ReadersKey + i, JsonConvert.SerializeObject(Readers[i]));
                }
                else
                {
                    _storage.Remove(ReaderConstants.ReadersKey + i);
                }
            }
            _storage.Set(ReaderConstants.GuestKey, JsonConvert.SerializeObject(GuestReader));
            PlayerPrefs.Save();
        }

        public static void SetTimeLastPageLoad()
        {
            _timeLastPageLoad = Time.realtimeSinceStartup;
        }

        private static void LoadPrefs()
        {
            _readers = new List<Reader>();
            // Empty keys are skipped, so gaps close up: readers stored under keys 0 and 2 become
            // positions 0 and 1, and the next UpdatePrefs writes them there.
            for (int i = 0; i < ReaderConstants.MaxNumberOfReaders; i++)
            {
                Reader reader = Load(ReaderConstants.ReadersKey + i);
                if (reader != null)
                {
                    _readers.Add(reader);
                }
            }
            // With no guest stored, a new default Reader serves as the guest, so GuestReader is
            // never null after this.
            _guestReader = Load(ReaderConstants.GuestKey) ?? new Reader();
        }

        private static Reader Load(string key)
        {
            string json = _storage.Get(key);
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<Reader>(json);
        }
    }
}
