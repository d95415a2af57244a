using System;
using System.ComponentModel;

namespace DrabeTix.IdsKernel
{
	partial class ParamDescriptor
	{
		/// <summary>
		/// The property is named after the parameter it shows.
		/// </summary>
		public ParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam.Name, attributes)
		{
			m_innerParam = pParam;
		}
	}
}
