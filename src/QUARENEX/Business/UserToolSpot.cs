/*
 * Holds which tool the player has put in one spot of a given tool type. ToolId and the Tool object
 * each notify only when changed, while ToolType is plain.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    /// <summary>
    /// 用户获得的工具装备位
    /// </summary>
    public class UserToolSpot : INotifyPropertyChanged
    {
        private int _ToolId;
        private Tool _Tool;

        public UserToolSpot()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int UserToolSpotId { get; set; }
        public string ToolType { get; set; }
        /// <summary>
        /// Not kept in step with Tool, so changing the id leaves the Tool object as it was.
        /// </summary>
        public int ToolId
        {
            get { return _ToolId; }
            set
            {
                if (_ToolId != value)
                {
                    _ToolId = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ToolId", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// The guard uses != on the object, so reassigning the same instance is silent, while null
        /// over a tool notifies.
        /// </summary>
        public Tool Tool
        {
            get { return _Tool; }
            set
            {
                if (_Tool != value)
                {
                    _Tool = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "Tool", PropertyChanged);
                }
            }
        }
    }
}
