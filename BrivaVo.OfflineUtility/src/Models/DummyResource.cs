/*
 * Implements the local resource accessor with no storage behind it, for the offline utility where
 * printer models and the utility control need an accessor but nothing is kept locally. Every
 * write-style operation completes at once with false, and every read completes with a new empty
 * result, so callers see an always-empty store.
 */
using BrivaVo.Common.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrivaVo.OfflineUtility.Models
{
    internal class DummyResource : ILocalResourceAccessor
    {
        /// <summary>
        /// Nothing is stored; false reports that no data was created.
        /// </summary>
        public Task<bool> CreateData(string title, ResourceList resourceLists)
        {
            return Task.FromResult(false);
        }

        public Task<bool> DeleteData(string title, ResourceList particular)
        {
            return Task.FromResult(false);
        }

        public Task<bool> Finalize(string title)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Returns a fresh empty list on each call, never null, so callers can read it without a
        /// null check.
        /// </summary>
        public Task<ResourceList> GetResourceTitle(string title)
        {
            return Task.FromResult(new ResourceList());
        }

        public Task<bool> Initialize(string title, ResourceList primaryResourceLists, ResourceList resourceLists)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Each call returns a new empty list.
        /// </summary>
        public Task<List<ResourceList>> ReadData(string title, ResourceList particular)
        {
            return Task.FromResult(new List<ResourceList>());
        }

        public Task<bool> UpdateData(string title, ResourceList particular, ResourceList resourceLists)
        {
            return Task.FromResult(false);
        }

        public Task<bool> UpdateData(string title, ResourceList particular, JsonResourceList resourceLists)
        {
            return Task.FromResult(false);
        }

        public Task<bool> UpdateResource(string title, ResourceList DropResouceLists, ResourceList AddResourceListsPrimary, ResourceList AddResourceListData)
        {
            return Task.FromResult(false);
        }
    }
}
