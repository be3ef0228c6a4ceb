/*
 * Contract for grid rows that can be grouped, highlighted and copied through the interface type.
 */
namespace SyncPlanLite.dto.datagrid
{
    public interface IDataGridRowDto
    {
        public int Id { get; set; } 
        public string Group { get; set; } 
        
        public string highlight { get; set; }
        public string highlight2 { get; set; }
        
        public IDataGridRowDto Copy();
    }
}
