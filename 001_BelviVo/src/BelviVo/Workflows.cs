namespace BelviVo
{
    /// <summary>
    /// The program's workflows that several commands share.
    /// </summary>
    public class Workflows
    {
        public global::BelviVo.Import.ImportWorkflows Import { get; } = new global::BelviVo.Import.ImportWorkflows();
    }
}
