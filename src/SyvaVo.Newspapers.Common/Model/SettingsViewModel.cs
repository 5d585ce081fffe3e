/*
 * Holds the reading history as an array of news source ids: LoadData reads it from the application
 * settings under one key, and SetHistory replaces it and saves the settings at once. GetHistory
 * gives null until one of them has run.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;


namespace SyvaVo.Newspapers.Common.Model
{
    // Keeps the reading history in the application settings, where it outlives the app.


    public class SettingsViewModel
    {
        const string HistoryKey = "history";

        Guid[] _history;


        public FrequencyHistory FrequencyHistory { get; set; }



        public void LoadData()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            if (!settings.TryGetValue(HistoryKey, out this._history))
            {
                // On a first start, with nothing saved, the history is empty rather than null.
                this._history = new Guid[0];
            }
        }



        public IList<Guid> GetHistory()
        {
            return this._history;
        }



        public void SetHistory(Guid[] history)
        {
            this._history = history;

            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            settings[HistoryKey] = history;
            settings.Save();
        }
    }
}
