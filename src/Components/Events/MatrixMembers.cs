using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EvriRen.Modules.LanraVexNews.Events
{
    // the date cost matrix: one column (x) per date, one row (y) per attendee option, Matrix[x][y] the cost
    [DataContract(Namespace = "")]
    public class MatrixMembers
    {
        [DataMember]
        public MatrixStructure Structure { get; set; }

        [DataMember]
        public string[][] Matrix { get; set; }
    }

    [DataContract(Namespace = "")]
    public class MatrixStructure
    {
        [DataMember]
        public List<MatrixDate> x { get; set; }

        [DataMember]
        public List<MatrixName> y { get; set; }
    }

    [DataContract(Namespace = "")]
    public class MatrixDate
    {
        [DataMember]
        public string Value { get; set; }
    }

    [DataContract(Namespace = "")]
    public class MatrixName
    {
        [DataMember]
        public string Name { get; set; }
    }
}
