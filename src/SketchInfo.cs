using Grasshopper.Kernel;
using System;

namespace Sketch
{
    public class SketchInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "Sketch";
            }
        }

        public override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override Guid Id
        {
            get
            {
                return new Guid("FD145BEC-90D7-4EB2-87C2-7A29FA36156A");
            }
        }

        public override string AuthorName
        {
            get
            {
                return "";
            }
        }

        public override string AuthorContact
        {
            get
            {
                return "";
            }
        }
    }
}
