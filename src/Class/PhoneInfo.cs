/*
 * Holds the strings that describe a connected phone: device, OS, platform, app version and name,
 * and protocol version. Every value starts as an empty string, and setters store a new value only
 * when it differs from the current one. No change notification is raised, so UI bound to these
 * values does not refresh on its own.
 */
namespace FoneSign.Class
{
    public class PhoneInfo
    {
        /// <summary>
        /// The backing fields start as "" rather than null, so readers get empty strings before
        /// anything is assigned.
        /// </summary>
        private string _device = "";
        private string _os = "";
        private string _platform = "";
        private string _appVerison = "";
        private string _appName = "";
        private string _ProtocolVersion_Phone = "";
        public string Device
        {
            get { return _device; }
            set
            {
                if (_device != value)
                {
                    _device = value;
                }
            }            
        }
        public string OS
        {
            get { return _os; }
            set
            {
                if (_os != value)
                {
                    _os = value;
                }
            }
        }
        public string Platform
        {
            get { return _platform; }
            set
            {
                if (_platform != value)
                {
                    _platform = value;
                }
            }
        }
        public string AppVerison
        {
            get { return _appVerison; }
            set
            {
                if (_appVerison != value)
                {
                    _appVerison = value;
                }
            }
        }
        public string AppName
        {
            get { return _appName; }
            set
            {
                if (_appName != value)
                {
                    _appName = value;
                }
            }
        }
        /// <summary>
        /// The protocol version is kept as raw text. Nothing here parses or compares it.
        /// </summary>
        public string ProtocolVersion_Phone 
        {
             get { return _ProtocolVersion_Phone; }
            set
            {
                if (_ProtocolVersion_Phone != value)
                {
                    _ProtocolVersion_Phone = value;
                }
            }
        }
    }
}
