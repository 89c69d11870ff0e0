namespace BrivaVo.Common.Interface
{
    /// <summary>
    /// One row of a local table: its columns with name, SQL type and value.
    /// </summary>
    public class ResourceList
    {
        public List<Resource> Data { get; set; } = new List<Resource>();

        public class Resource
        {
            public string Title { get; set; } = "";

            public string DataType { get; set; } = "";

            public object? Data { get; set; }
        }
    }

    /// <summary>
    /// Column values given as JSON, for ILocalResourceAccessor.UpdateData.
    /// </summary>
    public class JsonResourceList
    {
    }
}
