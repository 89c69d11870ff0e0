using System.ComponentModel;

namespace BrivaVo.Common.Utility
{
    /// <summary>
    /// Base of the classes whose properties are bound or watched.
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
