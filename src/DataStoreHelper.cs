/*
 * Stores app data in two places: single typed values in the default shared preferences, and whole
 * objects as JSON files in the app data folder. Every SaveValue overload writes one value and
 * commits it, and the Load methods read it back with a fallback for missing keys. SaveConfig and
 * LoadConfig round-trip the widget collection as one JSON string under the "UserData" preference
 * key. SaveObject and LoadObject share one semaphore, so a file save and a file load from this
 * class never overlap. All JSON here embeds type names, so objects declared as a base type come
 * back as their real derived types.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using AndroidX.Preference;
using Microsoft.AppCenter.Crashes;
using myDepartures.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace myDepartures
{
    public static class DataStoreHelper
    {
        /// <summary>
        /// Each SaveValue overload opens an editor on the default preferences and calls Commit,
        /// which writes synchronously before returning; its success flag is not checked.
        /// </summary>
        public static void SaveValue(string key, string value)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            var prefEditor = prefs.Edit();
            prefEditor.PutString(key, value);
            prefEditor.Commit();
        }
        public static void SaveValue(string key, bool value)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            var prefEditor = prefs.Edit();
            prefEditor.PutBoolean(key, value);
            prefEditor.Commit();
        }
        public static void SaveValue(string key, int value)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            var prefEditor = prefs.Edit();
            prefEditor.PutInt(key, value);
            prefEditor.Commit();
        }
        public static void SaveValue(string key, float value)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            var prefEditor = prefs.Edit();
            prefEditor.PutFloat(key, value);
            prefEditor.Commit();
        }
        public static void SaveValue(string key, long value)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            var prefEditor = prefs.Edit();
            prefEditor.PutLong(key, value);
            prefEditor.Commit();
        }
        public static void SaveValue(string key, List<string> value)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            var prefEditor = prefs.Edit();
            // A preference string set holds no duplicates and keeps no order, so the list read
            // back may differ in both from the one saved.
            prefEditor.PutStringSet(key, value);
            prefEditor.Commit();
        }
        public static string LoadValueString(string key)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            // A missing key reads as an empty string, not null.
            return prefs.GetString(key, string.Empty);
        }

        public static bool LoadValueBool(string key, bool defaultVal = false)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            return prefs.GetBoolean(key, defaultVal);
        }
        public static int LoadValueInt(string key, int defaultVal = 0)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            return prefs.GetInt(key, defaultVal);
        }
        public static long LoadValueLong(string key, long defaultVal = 0)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            return prefs.GetLong(key, defaultVal);
        }
        public static float LoadValueFloat(string key)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            // A missing key reads as 0.
            return prefs.GetFloat(key, 0f);
        }

        public static List<string> LoadValueStringSet(string key)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            // The stored set is copied into a new list, so callers can change the result freely; a
            // missing key gives an empty list.
            return new List<string>(prefs.GetStringSet(key, new List<string>()));
        }

        /// <summary>
        /// Single permit shared by SaveObject and LoadObject: one file operation at a time across
        /// both.
        /// </summary>
        private static SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Serialises the object with type names and overwrites the named file; any error is
        /// reported to crash tracking and not rethrown, so the returned task completes normally
        /// even when nothing was written.
        /// </summary>
        public static async Task SaveObject<T>(string fileName, T dataToSave)
        {
            // Waits with no timeout, unlike LoadObject, which gives up after 5 seconds.
            await _lock.WaitAsync();

            try
            {


                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                var filePath = Path.Combine(path, fileName);

                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All
                };

                string JsonString = JsonConvert.SerializeObject(dataToSave, settings);

                // FileMode.Create truncates an existing file, and FileShare.None blocks other
                // handles while it is written.
                using (FileStream file = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (StreamWriter strm = new StreamWriter(file))
                {

                    await strm.WriteAsync(JsonString);
                }
            }
            catch (Exception ex)
            {

                Crashes.TrackError(ex);
            }
            finally
            {
                // Released in finally so a failed save cannot leave the permit held and block
                // every later save and load.
                _lock.Release();
            }
        }


        /// <summary>
        /// Type names are written so WidgetBaseData subclasses are rebuilt as their own types by
        /// LoadConfig.
        /// </summary>
        public static void SaveConfig(ObservableCollection<WidgetBaseData> dataToSave)
        {

            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            };

            string JsonString = JsonConvert.SerializeObject(dataToSave, settings);
            DataStoreHelper.SaveValue("UserData", JsonString);

        }

        public static ObservableCollection<WidgetBaseData> LoadConfig()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            };

            //Deserialize
            string recoveredObject = DataStoreHelper.LoadValueString("UserData");
            var widgets = JsonConvert.DeserializeObject<ObservableCollection<WidgetBaseData>>(recoveredObject, settings);
            return widgets;
        }


        /// <summary>
        /// Reads and deserialises the named file; a missing file yields a fresh T, other read
        /// errors are retried, and a final failure is reported and rethrown to the caller.
        /// </summary>
        public static async Task<T> LoadObject<T>(string fileName)
            where T : new()
        {

            // A save holding the permit for more than 5 seconds fails the load, rather than letting
            // it read the file while it is written and release a permit it does not hold.
            if (!await _lock.WaitAsync(5000))
            {
                throw new TimeoutException();
            }

            try
            {

                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                var filePath = Path.Combine(path, fileName);

                var serializer = new JsonSerializer();

                serializer.TypeNameHandling = TypeNameHandling.All;
                // Trace: attempt 1 fails, wait 100 ms; attempt 2 fails, wait 200 ms; attempt 3
                // fails, wait 300 ms and rethrow, so three reads in all.
                int nRetry = 1;
                while (nRetry < 4)
                {
                    try
                    {
                        using (var sr = File.OpenText(filePath))
                        using (var reader = new JsonTextReader(sr))
                        {
                            return serializer.Deserialize<T>(reader);
                        }
                    }
                    catch (FileNotFoundException)
                    {
                        // No file means nothing was saved yet, so the caller gets a default
                        // instance instead of an error, and no retry happens.
                        return new T();
                    }
                    catch (Exception e)
                    {
                        await Task.Delay(nRetry * 100);
                        if (nRetry == 3)
                        {
                            // The third failure goes to the outer catch, which reports it before
                            // rethrowing.
                            throw e;
                        }
                    }
                    nRetry++;
                }

                return new T();

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // The TimeoutException above is thrown before this try, so it is neither reported
                // here nor followed by a release.
                throw ex;
            }
            finally
            {
                // Reached only after the permit was acquired, so every release matches one wait.
                _lock.Release();
            }

        }
    }
}
