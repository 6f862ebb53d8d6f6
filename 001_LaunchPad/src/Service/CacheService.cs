/*
 * Keeps three process-wide static caches keyed by string: decoded images from object storage, user
 * images, and per-group user lists. Each Get returns the stored object itself, or null on a miss.
 * Each Set ignores blank keys and null values. Only the object-storage image cache is bounded, and
 * it trims itself once it passes 1000 entries. Group lists can be replaced whole, grown one user
 * at a time without duplicate UserIds, or shrunk by UserId.
 */
using LaunchPad.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

namespace LaunchPad.Service
{
    /// <summary>
    /// Process-wide in-memory caches. Every read and change of a dictionary, and of a group's user
    /// list, takes that dictionary's own lock object.
    /// </summary>
    public class CacheService
    {
        /// <summary>
        /// Holds at most 1000 entries once any Set returns; see the trim in SetToOssFileCache.
        /// </summary>
        private static Dictionary<string, BitmapImage> OssFileCache = new Dictionary<string, BitmapImage>();
        private static Dictionary<string, BitmapSource> UserImageCache = new Dictionary<string, BitmapSource>();
        /// <summary>
        /// Maps a group key to the live List of its users; a caller that gets a list holds the same
        /// instance the cache does.
        /// </summary>
        private static Dictionary<string, List<UserDataModel>> GroupUsersCache = new Dictionary<string, List<UserDataModel>>();
        
        private static readonly object ossFileCacheLock = new object();
        private static readonly object userImageCacheLock = new object();
        private static readonly object groupUsersCacheLock = new object();
        /// <summary>
        /// Only a null key is rejected here; an empty or blank key is looked up normally and
        /// misses, since the setter never stores one.
        /// </summary>
        public static BitmapImage GetFromOssFileCache(string key)
        {
            if (key == null)
            {
                return null;
            }
            lock (ossFileCacheLock)
            {
                if (OssFileCache.ContainsKey(key))
                {
                    return OssFileCache[key];
                }
            }
            return null;
        }

        public static void SetToOssFileCache(string key, BitmapImage bitmapImage)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }
            if (bitmapImage == null)
            {
                return;
            }
            lock (ossFileCacheLock)
            {
                // Replacing an existing key leaves the count unchanged, so the trim below only
                // runs after a new insert.
                if (OssFileCache.ContainsKey(key))
                {
                    OssFileCache[key] = bitmapImage;
                }
                else
                {
                    OssFileCache.Add(key, bitmapImage);
                    // Example: the 1001st distinct key pushes Count to 1001, then 500 keys are
                    // removed in the dictionary's enumeration order and 501 remain.
                    if (OssFileCache.Count > 1000)
                    {
                        //超过1000张，把前500张移除掉
                        var items = OssFileCache.Keys.Take(500).ToList();
                        // The keys were copied into a list first, because removing from the
                        // dictionary while enumerating its Keys collection throws.
                        foreach (var item in items)
                        {
                            OssFileCache.Remove(item);
                        }
                    }
                }
            }
            Console.WriteLine(OssFileCache.Count.ToString()+",thread Id:"+System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
        }

        /// <summary>
        /// Removes only the first user whose UserId matches; an unknown group or user leaves the
        /// cache unchanged.
        /// </summary>
        internal static void RemoveFromGroupUsersCache(string groupId, string userId)
        {
            lock (groupUsersCacheLock)
            {
                if (GroupUsersCache.ContainsKey(groupId))
                {
                    var users = GroupUsersCache[groupId];
                    var user = users.FirstOrDefault(c => c.UserId == userId);
                    if (user != null)
                    {
                        users.Remove(user);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the object-storage getter, an empty key also returns null here.
        /// </summary>
        public static BitmapSource GetFromUserImageCache(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            lock (userImageCacheLock)
            {
                if (UserImageCache.ContainsKey(key))
                {
                    return UserImageCache[key];
                }
            }
            return null;
        }

        public static void SetToUserImageCache(string key, BitmapSource bitmapImage)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }
            if (bitmapImage == null)
            {
                return;
            }
            lock (userImageCacheLock)
            {
                if (UserImageCache.ContainsKey(key))
                {
                    UserImageCache[key] = bitmapImage;
                }
                else
                {
                    UserImageCache.Add(key, bitmapImage);
                }
            }
        }

        /// <summary>
        /// The key must not be null, since Dictionary.ContainsKey throws on null. The returned list
        /// is the cached instance, not a copy.
        /// </summary>
        public static List<UserDataModel> GetFromGroupUsersCache(string key)
        {
            lock (groupUsersCacheLock)
            {
                if (GroupUsersCache.ContainsKey(key))
                {
                    return GroupUsersCache[key];
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the group entry with a one-user list when it is absent. Otherwise it appends
        /// only if no user with the same UserId is present, so repeated calls keep one entry per
        /// UserId.
        /// </summary>
        public static void SetToGroupUsersCache(string key, UserDataModel user)
        {
            if (string.IsNullOrWhiteSpace(key)) return;

            if (user == null) return;

            lock (groupUsersCacheLock)
            {
                if (GroupUsersCache.ContainsKey(key))
                {
                    var users = GroupUsersCache[key];
                    if (users.FirstOrDefault(c => c.UserId == user.UserId) == null)
                    {
                        users.Add(user);
                    }
                }
                else
                {
                    GroupUsersCache.Add(key, new List<UserDataModel>() { user });
                }
            }


        }

        /// <summary>
        /// Stores the caller's list as is and replaces any earlier list for the key, so later
        /// changes to that list show through the cache.
        /// </summary>
        public static void SetToGroupUsersCache(string key, List<UserDataModel> users)
        {
            if (string.IsNullOrWhiteSpace(key)) return;

            if (users == null) return;

            lock (groupUsersCacheLock)
            {
                GroupUsersCache[key] = users;
            }
          
              
        }
    }
}
