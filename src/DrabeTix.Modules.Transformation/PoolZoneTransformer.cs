/*
 * Moves the zones of every field in a pool's documents into the target coordinate system. Fields
 * are grouped by the page of their first source, and each group gets that page's zone
 * transformation. Identity transformations are skipped, and the Original target skips the pool
 * entirely. Errors are logged to the static tracer and rethrown.
 */
using System;
using System.Collections.Generic;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;

namespace DrabeTix.Modules.Transformation
{
	// moves zones according to transformation
	public class PoolZoneTransformer
	{
		public PoolZoneTransformer()
		{
			Init(TargetOrientation.Upright, string.Empty);
		}

		public PoolZoneTransformer(TargetOrientation target)
		{
			Init(target, string.Empty);
		}

		public PoolZoneTransformer(TargetOrientation target, string targetVariant)
		{
			Init(target, targetVariant);
		}

		// constructional elements

		protected TargetOrientation target;
		protected string targetVariant;

		// trace
		private static readonly ITrace trace = TraceManager.GetTracer("DrabeTix.Runtime.Processor.Transformer");

		// implementation

		public TargetOrientation Target
		{
			get { return target; }
		}

		public string TargetVariant
		{
			get { return targetVariant; }
		}

		public void Init(TargetOrientation target, string targetVariantName)
		{
			this.target = target;
			this.targetVariant = targetVariantName;
		}

		public void TransformDataPool(DataPool pool)
		{
			// With target Original zones already lie in the original coordinates, so nothing is
			// done.
			if (target != TargetOrientation.Original)
				foreach (Document doc in pool.RootNode.Documents)
				{
					IField[] fields = doc.GetAllFields();

					try
					{
						TransformFields(fields);
					}
					catch (Exception ex)
					{
						trace.WriteError(ex.Message, ex);
						throw;
					}
				}
		}

		public void TransformFields(IField[] fields)
		{
			List<Field> pageFields = new List<Field>();

			PageInstance pageInst = null;
			PageInstance prevPageInst = null;
			string pageId;
			string prevPageId = string.Empty;

			// iterate over fields
			foreach (IField basefield in fields)
			{
				// Any IField that is not a Field throws InvalidCastException here.
				Field field = (Field)basefield;

				// get page instance of field
				if (field.Sources.Count > 0)
				{
					pageInst = (PageInstance)field.Sources[0].Instance;

					// calc fields of page
					pageId = pageInst.Id;
					// Only consecutive fields are grouped: pages A, A, B flush [A, A] when B
					// appears, and [B] is flushed after the loop. An empty prevPageId marks the
					// first field.
					if (pageId != prevPageId && prevPageId.Length > 0)
					{
						TransformFieldsOfPage(prevPageInst, pageFields);

						pageFields = new List<Field>();
					}
					pageFields.Add(field);

					prevPageId = pageId;
					prevPageInst = pageInst;
				}
			}

			// calc fields
			if (pageInst != null)
				TransformFieldsOfPage(pageInst, pageFields);
		}

		public void TransformFieldsOfPage(PageInstance pageInst, List<Field> pageFields)
		{
			DrabeTix.Data.Xml.Transformation trafo = null;
			try
			{
				// get transformation for page
				trafo = TransformationTransformer.ZoneTrafoToTargetVariant(pageInst, Target, TargetVariant);
			}
			catch (Exception ex)
			{
				trace.WriteError(ex.Message, ex);
				throw;
			}

			// An identity transformation would leave zones unchanged, so it is skipped; otherwise
			// each zone is replaced by a transformed value.
			if (!trafo.IsIdentity())
			{
				// apply to fields of this page
				foreach (Field f in pageFields)
					f.Zone = trafo.GetTransformed(f.Zone);
			}
		}
	}
}
