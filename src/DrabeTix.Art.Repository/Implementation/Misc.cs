/*
 * Two data holders describe database files: ExportFile with names, type, file group and sizes, and
 * DbFileAlloc with ids, size and growth settings. Their fields are internal, so code in the same
 * assembly can fill an instance made with the parameterless constructor directly. Outside the
 * assembly, ExportFile is read-only, and DbFileAlloc lets only its growth settings change. Clone
 * builds a new instance and copies each field one by one.
 */
using System;
using System.Drawing;

namespace DrabeTix.Art.Repository.Implementation
{
	internal sealed class ExportFile: ICloneable
	{
		public ExportFile()
		{}

		public ExportFile(string logicalName, string physicalName, char type, string fileGroupName, decimal size, decimal maxSize)
		{
			this.logicalName = logicalName;
			this.physicalName = physicalName;
			this.type = type;
			this.fileGroupName = fileGroupName;
			this.size = size;
			this.maxSize = maxSize;
		}

		/// <summary>
		/// A field added to the class must also be copied here, or clones will silently lose its
		/// value.
		/// </summary>
		public object Clone()
		{
			ExportFile obj = new ExportFile();

			obj.logicalName = logicalName;
			obj.physicalName = physicalName;
			obj.type = type;
			obj.fileGroupName = fileGroupName;
			obj.size = size;
			obj.maxSize = maxSize;

			return obj;
		}

		public string LogicalName {get {return logicalName;}}
		public string PhysicalName {get {return physicalName;}}
		public char Type {get {return type;}}
		public string FileGroupName {get {return fileGroupName;}}
		public decimal Size {get {return size;}}
		public decimal MaxSize {get {return maxSize;}}

		internal string logicalName;
		internal string physicalName;
		internal char type;
		internal string fileGroupName;
		internal decimal size;
		internal decimal maxSize;
	}

	internal sealed class DbFileAlloc: ICloneable
	{
		public DbFileAlloc()
		{}

		/// <summary>
		/// The parameter filename is stored in fileName, which FileName exposes.
		/// </summary>
		public DbFileAlloc(short fileId, short groupId, string groupName, int status, string logicalName, string filename, double sizeMB, bool isData, bool autoGrowth, bool growthIsInPercent, int growthPercent, double growthMB, bool growthUnlimited, double maxSizeMB)
		{
			this.fileId = fileId;
			this.groupId = groupId;
			this.groupName = groupName;
			this.status = status;
			this.logicalName = logicalName;
			this.fileName = filename;
			this.sizeMB = sizeMB;
			this.isData = isData;
			this.autoGrowth = autoGrowth;
			this.growthIsInPercent = growthIsInPercent;
			this.growthPercent = growthPercent;
			this.growthMB = growthMB;
			this.growthUnlimited = growthUnlimited;
			this.maxSizeMB = maxSizeMB;
		}

		/// <summary>
		/// Like ExportFile.Clone, this copy lists each field by hand and must be updated when
		/// fields change.
		/// </summary>
		public object Clone()
		{
			DbFileAlloc obj = new DbFileAlloc();

			obj.fileId = fileId;
			obj.groupId = groupId;
			obj.groupName = groupName;
			obj.status = status;
			obj.logicalName = logicalName;
			obj.fileName = fileName;
			obj.sizeMB = sizeMB;
			obj.isData = isData;
			obj.autoGrowth = autoGrowth;
			obj.growthIsInPercent = growthIsInPercent;
			obj.growthPercent = growthPercent;
			obj.growthMB = growthMB;
			obj.growthUnlimited = growthUnlimited;
			obj.maxSizeMB = maxSizeMB;

			return obj;
		}

		public short FileId {get {return fileId;}}
		public string GroupName {get {return groupName;}}
		public short GroupId {get {return groupId;}}
		public int Status {get {return status;}}
		public string LogicalName {get {return logicalName;}}
		public string FileName {get {return fileName;}}
		public double SizeMB {get {return sizeMB;}}

		public bool IsData {get {return isData;}}

		/// <summary>
		/// Only the growth and maximum-size settings have setters, so callers can adjust them on an
		/// instance or a clone; identity, group and size stay read-only.
		/// </summary>
		public bool AutoGrowth {get {return autoGrowth;}set {autoGrowth = value;}}
		public bool GrowthIsInPercent {get {return growthIsInPercent;}set {growthIsInPercent = value;}}
		public int GrowthPercent {get {return growthPercent;}set {growthPercent = value;}}
		public double GrowthMB {get {return growthMB;}set {growthMB = value;}}
		public bool GrowthUnlimited {get {return growthUnlimited;}set {growthUnlimited = value;}}
		public double MaxSizeMB {get {return maxSizeMB;}set {maxSizeMB = value;}}

		/// <summary>
		/// These internal fields let code in the same assembly write values that the public
		/// properties expose as read-only.
		/// </summary>
		internal short fileId;
		internal short groupId;
		internal string groupName;
		internal int status;
		internal string logicalName;
		internal string fileName;
		internal double sizeMB;
		internal bool isData;
		internal bool autoGrowth;
		internal bool growthIsInPercent;
		internal int growthPercent;
		internal double growthMB;
		internal bool growthUnlimited;
		internal double maxSizeMB;
	}
}
