namespace TZONE.AVL19.Protocols
{
    /// <summary>
    /// TAG06 标签
    /// </summary>
    public class TAG19
    {
        public string SN { get; set; }
    }
}
