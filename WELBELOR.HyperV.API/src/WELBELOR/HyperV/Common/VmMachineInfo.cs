namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// A VM as the engine handles it: its identity, state and size, where its backup goes and how
    /// far the current task on it has come (TotalPercent, 0 to 100).
    /// </summary>
    public class VmMachineInfo
    {
        public string VmID { get; set; }
        public string Name { get; set; }
        public string OSType { get; set; }
        public int CPUNum { get; set; }
        public int MemoryNum { get; set; }
        public string EnabledState { get; set; }
        public bool IsHost { get; set; }
        public string ExportPath { get; set; }
        public string FullExportPath { get; set; }
        public int TotalPercent { get; set; }
        public CenterInfo ObjCenter { get; set; }
    }
}
