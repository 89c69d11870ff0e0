/*
 * Defines the asynchronous table operations that a printer model runs on the host's local storage.
 * Each call names its table by a title string, and rows, filters and column sets travel as
 * ResourceList. Most of the calls report only a bool.
 */
namespace BrivaVo.Common.Interface
{
    /// <summary>
    /// Local tables of the host program, one per title. The host hands it in.
    /// </summary>
    public interface ILocalResourceAccessor
    {
        Task<bool> Initialize(string title, ResourceList primaryResourceLists, ResourceList resourceLists);

        Task<bool> CreateData(string title, ResourceList resourceLists);

        Task<List<ResourceList>> ReadData(string title, ResourceList particular);

        Task<bool> UpdateData(string title, ResourceList particular, ResourceList resourceLists);

        /// <summary>
        /// This overload takes the new column values as a JsonResourceList rather than a
        /// ResourceList.
        /// </summary>
        Task<bool> UpdateData(string title, ResourceList particular, JsonResourceList resourceLists);

        Task<bool> DeleteData(string title, ResourceList particular);

        Task<ResourceList> GetResourceTitle(string title);

        /// <summary>
        /// One call drops columns and adds both primary and data columns.
        /// </summary>
        Task<bool> UpdateResource(string title, ResourceList DropResouceLists, ResourceList AddResourceListsPrimary, ResourceList AddResourceListData);

        Task<bool> Finalize(string title);
    }
}
