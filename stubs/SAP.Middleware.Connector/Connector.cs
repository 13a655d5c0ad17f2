// Stand-in for the SAP .NET connector (SAP.Middleware.Connector, not served by any registry): only the
// members the callers use. Functions, tables and structures hold the values set on them; no SAP system
// can be reached from here, so Invoke throws RfcCommunicationException, as a network failure would.
using System;
using System.Collections.Generic;

namespace SAP.Middleware.Connector
{
    public class RfcCommunicationException : Exception { public RfcCommunicationException(string message) : base(message) { } }
    public class RfcLogonException : Exception { }
    public class RfcAbapBaseException : Exception { }
    public class RfcAbapRuntimeException : RfcAbapBaseException { }

    public class RfcDestination
    {
        public string Name { get; }
        public RfcRepository Repository { get; } = new RfcRepository();
        public RfcDestination(string name) { Name = name; }
    }

    public static class RfcDestinationManager
    {
        /// <summary>
        /// Any name gives a destination here, while the SAP connector throws for a destination that
        /// is not configured.
        /// </summary>
        public static RfcDestination GetDestination(string name) { return new RfcDestination(name); }
    }

    public static class RfcSessionManager
    {
        /// <summary>
        /// Both context calls do nothing in this stub, while the SAP connector opens and closes a
        /// stateful session on the destination.
        /// </summary>
        public static void BeginContext(RfcDestination destination) { }
        public static void EndContext(RfcDestination destination) { }
    }

    public class RfcRepository
    {
        /// <summary>
        /// The name is ignored and an empty function is returned, while the SAP connector looks the
        /// function up in the system's repository and throws when it is not found.
        /// </summary>
        public RfcFunction CreateFunction(string name) { return new RfcFunction(); }
    }

    public class RfcElementMetadata
    {
        public string Name { get; set; }
    }

    /// <summary>Field names are known once a value is set under them.</summary>
    public class RfcStructureMetadata
    {
        internal readonly List<string> Fields = new List<string>();
        public IRfcStructure CreateStructure() { return new RfcStructure(this); }
    }

    public class RfcTableMetadata
    {
        public RfcStructureMetadata LineType { get; } = new RfcStructureMetadata();
    }

    public interface IRfcStructure
    {
        RfcStructureMetadata Metadata { get; }
        object GetValue(string name);
        string GetString(string name);
        void SetValue(string name, object value);
    }

    public class RfcStructure : IRfcStructure
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public RfcStructureMetadata Metadata { get; }
        public RfcStructure(RfcStructureMetadata metadata) { Metadata = metadata; }
        /// <summary>
        /// An unset name gives "" here, while the SAP connector throws for a field that the
        /// metadata does not define.
        /// </summary>
        public object GetValue(string name) { return values.TryGetValue(name, out var v) ? v : ""; }
        public string GetString(string name) { return Convert.ToString(GetValue(name)); }

        public void SetValue(string name, object value)
        {
            if (!Metadata.Fields.Contains(name)) Metadata.Fields.Add(name);
            values[name] = value;
        }
    }

    public class RfcTable : List<IRfcStructure>
    {
        public RfcTableMetadata Metadata { get; } = new RfcTableMetadata();
        public int ElementCount { get { return Metadata.LineType.Fields.Count; } }
        public RfcElementMetadata GetElementMetadata(int index) { return new RfcElementMetadata { Name = Metadata.LineType.Fields[index] }; }
        public void Append(IRfcStructure line) { Add(line); }
    }

    public class RfcFunction
    {
        private readonly Dictionary<string, RfcTable> tables = new Dictionary<string, RfcTable>();
        private readonly RfcStructure parameters = new RfcStructure(new RfcStructureMetadata());

        public RfcTable GetTable(string name) { return tables.TryGetValue(name, out var t) ? t : tables[name] = new RfcTable(); }

        public IRfcStructure GetStructure(string name)
        {
            return parameters.GetValue(name) as IRfcStructure ?? new RfcStructure(new RfcStructureMetadata());
        }

        public object GetValue(string name) { return parameters.GetValue(name); }
        public void SetValue(string name, object value) { parameters.SetValue(name, value); }

        public void Invoke(RfcDestination destination)
        {
            throw new RfcCommunicationException("No SAP system can be reached for destination " + destination.Name + ".");
        }
    }
}
