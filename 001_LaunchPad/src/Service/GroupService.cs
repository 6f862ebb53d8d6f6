/*
 * Serves a group's users from CacheService and falls back to the API once per group. It also keeps
 * a static in-memory list of groups that every GroupService instance shares. GetAllGroups fills
 * that list from the API on first use or on refresh, and the other group methods read or edit it
 * in place without calling the API again. CloseGroup and UpdateGroup bump a group's
 * LastModificationTime, which every listing sorts on, newest first.
 */
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.Model;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace LaunchPad.Service
{
    public class GroupService
    {
        /// <summary>
        /// Static, so every instance reads and edits the same group list.
        /// </summary>
        private static List<GroupModel> GroupCache = new List<GroupModel>();
        private readonly ApiInterface apiInterface;

        public GroupService(ApiInterface apiInterface)
        {
            this.apiInterface = apiInterface;
        }

        /// <summary>
        /// Returns the cached list whenever one exists, even an empty one. Otherwise it fetches the
        /// members and caches result.Items, so the next call for the group skips the API. If Items
        /// is null, nothing is cached and null is returned.
        /// </summary>
        public async Task<List<UserDataModel>> GetGroupUsersAsync(string groupid)
        {
            var users= CacheService.GetFromGroupUsersCache(groupid);
            if (users != null) return users;

            var result =await apiInterface.GetProjectMembersAsync2(groupid);
            CacheService.SetToGroupUsersCache(groupid, result.Items);
            return result.Items;
        }

        /// <summary>
        /// Cache-only lookup: returns null when the group was never loaded, without calling the
        /// API.
        /// </summary>
        public List<UserDataModel> GetGroupUsers(string groupid)
        {
            var users = CacheService.GetFromGroupUsersCache(groupid);
            if (users != null) return users;
            return null;
        }
        public UserDataModel GetGroupUser(string groupId,string userId)
        {
            var users = CacheService.GetFromGroupUsersCache(groupId);
            if (users != null) return users.FirstOrDefault(c=>c.UserId==userId);
            return null;
        }

        /// <summary>
        /// Empties the cached list in place rather than removing the entry, so later
        /// GetGroupUsersAsync calls find an empty list and do not refetch.
        /// </summary>
        public void ClearGroupUsers(string groupId)
        {
            var users = CacheService.GetFromGroupUsersCache(groupId);
            if (users != null)
            {
                users.Clear();
            }
        }

        public void AddGroupUser(UserDataModel userInfo, string groupId)
        {
            CacheService.SetToGroupUsersCache(groupId, userInfo);
        }

        public void RemoveGroupUser(string userId, string groupId)
        {
            CacheService.RemoveFromGroupUsersCache(groupId, userId);
        }

        /// <summary>
        /// Without isRefresh, the API is only called while the list is empty. A null API result
        /// returns null and leaves the cached groups untouched.
        /// </summary>
        public async Task<List<GroupModel>> GetAllGroups(bool isRefresh=false)
        {
           
            if (GroupCache.Count==0)
            {
                var searchModel = new GroupSearchModel();
                var result = await apiInterface.GetMyProjectsAsync2(searchModel);
                if (result == null)
                {
                    return null;
                }
                // A call that started while the cache was still empty may have filled it already.
                GroupCache.Clear();
                foreach (var item in result.Items)
                {
                    GroupCache.Add(item);
                }
              
            }
            else if (GroupCache.Count!=0 & isRefresh==true)
            {
                // On refresh the whole list is replaced with the API result, which drops any group
                // added locally through AddGroup.
                var searchModel = new GroupSearchModel();
                var result = await apiInterface.GetMyProjectsAsync2(searchModel);
                if (result == null)
                {
                    return null;
                }
                GroupCache.Clear();
                foreach (var item in result.Items)
                {
                    GroupCache.Add(item);
                }
            }
            // Returns a new sorted list, so callers can reorder it without touching the cache,
            // though the GroupModel objects themselves are shared.
            return GroupCache.OrderByDescending(c => c.LastModificationTime).ToList(); 

        }

        /// <summary>
        /// Removes the first group with the same Id before adding, so one entry per Id is kept when
        /// groups arrive this way; list position does not matter because listings sort by time.
        /// </summary>
        public void AddGroup(GroupModel model)
        {
            if (model==null)
            {
                return;
            }
            RemoveGroup(model.Id);
            GroupCache.Add(model);
        }

        public void CloseGroup(string groupId)
        {
            if (groupId==null)
            {
                return;
            }
            var model= GroupCache.FirstOrDefault(c => c.Id == groupId);
            if (model!=null)
            {
                // Setting the state also bumps the time, so the closed group becomes the most
                // recently modified one.
                model.GroupState = "Closed";
                UpdateLastModificationTime(model);
            }
        }

        public void RemoveGroup(string groupId)
        {
            if (string.IsNullOrWhiteSpace(groupId))
            {
                return;
            }
            var model=GroupCache.FirstOrDefault(c => c.Id == groupId);
            if (model!=null)
                GroupCache.Remove(model);
        }
        
        /// <summary>
        /// Has no await, so it runs synchronously and returns an already completed task.
        /// </summary>
        public async Task<List<GroupModel>> GetSelfGroups()
        {
            // Groups whose Creator is null appear neither here nor in GetParticipateGroups.
            return GroupCache.Where(c => c.Creator != null && c.Creator.UserId == UserLogined.UserID).OrderByDescending(c => c.LastModificationTime).ToList();

        }

        public async Task<List<GroupModel>> GetParticipateGroups()
        {
            return GroupCache.Where(c => c.Creator != null && c.Creator.UserId != UserLogined.UserID).OrderByDescending(c => c.LastModificationTime).ToList(); 

        }

        public List<GroupModel> SearchGroups(string searchStr)
        {
            // string.Contains is an ordinal, case-sensitive match.
            return GroupCache.Where(c => c.Name.Contains(searchStr)).OrderByDescending(c => c.LastModificationTime).ToList();
        }

        /// <summary>
        /// An unknown groupId finds null, which UpdateLastModificationTime ignores.
        /// </summary>
        internal void UpdateGroup(string groupId)
        {
            var model = GroupCache.FirstOrDefault(c=>c.Id== groupId);
            UpdateLastModificationTime(model);
        }

        private void UpdateLastModificationTime(GroupModel group)
        {
            if (group == null)
            {
                return;
            }
            // Writes local time with its UTC offset using the invariant culture, so the string
            // does not depend on the user's regional settings.
            group.LastModificationTime = System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzzz", DateTimeFormatInfo.InvariantInfo);
        }
    }
}
