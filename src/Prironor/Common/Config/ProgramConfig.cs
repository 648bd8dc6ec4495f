/*
 * Records the client's programs, each with named layouts, and which program and layout are in use.
 * Both lookups fall back to the first entry when the recorded name matches nothing. The defaults
 * hold two programs: one with two trading layouts and one with a monitoring layout.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Prironor.Common.Config
{
    /// <summary>The programs of the client, each with its layouts, and the one in use.</summary>
    public class ProgramConfig : IDefaultConfig
    {
        /// <summary>
        /// Serialized as an XML attribute.
        /// </summary>
        [XmlAttribute]
        public string CurrentProgram { get; set; }

        public List<ProgramInfo> ProgramInfos { get; set; } = new List<ProgramInfo>();

        /// <summary>The program in use, or the first one when none is recorded.</summary>
        public ProgramInfo GetCurrProgram()
        {
            // Example: with CurrentProgram null or naming a deleted program, the first program is
            // used; with no programs at all, the result is null.
            return GetProgram(CurrentProgram) ?? ProgramInfos.FirstOrDefault();
        }

        public ProgramInfo GetProgram(string name)
        {
            return ProgramInfos.FirstOrDefault(x => x.Name == name);
        }

        public void SetCurrentUseProgram(string programName, string layoutName)
        {
            // An unknown programName throws NullReferenceException here, before CurrentProgram
            // changes. The layout name is not checked, and GetLayout falls back to the first
            // layout.
            GetProgram(programName).CurrentLayout = layoutName;
            CurrentProgram = programName;
        }

        public void SetDefault()
        {
            // This must equal a program's Name below for GetCurrProgram to find it without falling
            // back.
            CurrentProgram = "交易";
            ProgramInfos = new List<ProgramInfo>
            {
                new ProgramInfo
                {
                    Name = "交易", EnName = "Trade",
                    Layouts = new List<LayoutInfo>
                    {
                        new LayoutInfo { Name = "标准交易", EnName = "Standard", FilePath = "DefaultTrade" },
                        new LayoutInfo { Name = "期权交易", EnName = "Option", FilePath = "DefaultOptionTrade" }
                    }
                },
                new ProgramInfo
                {
                    Name = "监控", EnName = "Monitor",
                    Layouts = new List<LayoutInfo> { new LayoutInfo { Name = "默认监控", EnName = "Default", FilePath = "DefaultMonitor" } }
                }
            };
        }
    }

    public class ProgramInfo
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string EnName { get; set; }

        [XmlAttribute]
        public string CurrentLayout { get; set; }

        public List<LayoutInfo> Layouts { get; set; } = new List<LayoutInfo>();

        /// <summary>The layout in use, or the first one when none is recorded.</summary>
        public LayoutInfo GetLayout()
        {
            // Falls back the same way as GetCurrProgram, and gives null when there are no layouts.
            return GetLayout(CurrentLayout) ?? Layouts.FirstOrDefault();
        }

        public LayoutInfo GetLayout(string name)
        {
            return Layouts.FirstOrDefault(x => x.Name == name);
        }
    }

    public class LayoutInfo
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string EnName { get; set; }

        /// <summary>The layout file the layout is loaded from.</summary>
        [XmlAttribute]
        public string FilePath { get; set; }
    }
}
