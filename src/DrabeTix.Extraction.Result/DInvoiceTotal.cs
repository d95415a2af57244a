/*
 * Builds one invoice total group from its XML element. Init first runs the base field setup, then
 * classifies the group as total, VAT or discount. It then wraps each recognised amount or
 * field-result child in its own field object. Each child found is kept in a dedicated field and
 * also appended to the subfield collection in the order total, net, tax, rate, currency, expenses.
 * Discount groups expose their discount amount and rate under the VAT names, and every property
 * returns null for a child that was absent or before Init runs.
 */
using Microsoft.VisualBasic;
using System;
using System.Xml;

namespace DrabeTix.Extraction.Result {
	public class DInvoiceTotal : DField {
		
		private DFieldAmount m_TotalAmount;
		private DFieldAmount m_NetAmount;
		private DFieldAmount m_TaxAmount;
		private DFieldFieldResult m_TaxPercentage;
		private DFieldFieldResult m_Currency;
		private DFieldAmount m_Expenses;
		private DResult.InvoiceTotalGroupType m_type;
		
		/// <summary>
		/// Filled only by Init and handed out live by Subfields; it starts empty once per object,
		/// so a second Init call appends every sub-field again.
		/// </summary>
		private Microsoft.VisualBasic.Collection m_subFields = new Microsoft.VisualBasic.Collection();
		
		internal void Init(XmlNode node, XmlNode ExtNode) {
			XmlNode tmpNode = null;
			base.Init(node, ExtNode);
			if (node.Name == "total") {
				m_type = DResult.InvoiceTotalGroupType.Total;
			} else {
				// Both attributes are tested in turn, so an element carrying both percent and
				// discount ends up as Discount; one with neither keeps the enum's default value.
				if (node.Attributes.GetNamedItem("percent") != null) {
					m_type = DResult.InvoiceTotalGroupType.Vat;
				}
				if (node.Attributes.GetNamedItem("discount") != null) {
					m_type = DResult.InvoiceTotalGroupType.Discount;
				}
			}
			tmpNode = node.SelectSingleNode("amount[name='TotalAmount']");
			if (tmpNode != null) {
				m_TotalAmount = new DFieldAmount();
				m_TotalAmount.Init(tmpNode, null);
				m_subFields.Add(m_TotalAmount, null, null, null);
			}
			
			tmpNode = node.SelectSingleNode("amount[name='NetAmount']");
			if (tmpNode != null) {
				m_NetAmount = new DFieldAmount();
				m_NetAmount.Init(tmpNode, null);
				m_subFields.Add(m_NetAmount, null, null, null);
			}

			if (m_type != DResult.InvoiceTotalGroupType.Discount) {
				tmpNode = node.SelectSingleNode("amount[name='VatAmount']");
				if (tmpNode != null) {
					m_TaxAmount = new DFieldAmount();
					m_TaxAmount.Init(tmpNode, null);
					m_subFields.Add(m_TaxAmount, null, null, null);
				}
				
				tmpNode = node.SelectSingleNode("fieldresult[name='VatRate']");
				if (tmpNode != null) {
					m_TaxPercentage = new DFieldFieldResult();
					m_TaxPercentage.Init(tmpNode, null);
					m_subFields.Add(m_TaxPercentage, null, null, null);
				}

			} else {
				// A discount group prefers DiscountAmount and falls back to VatAmount; renaming
				// the discount amount gives it the same name a VAT group's tax amount carries.
				tmpNode = node.SelectSingleNode("amount[name='DiscountAmount']");
				if (tmpNode != null) {
					m_TaxAmount = new DFieldAmount();
					m_TaxAmount.Init(tmpNode, null);
                    m_TaxAmount.Name = "VatAmount";
                    m_subFields.Add(m_TaxAmount, null, null, null);
                } else {
                    tmpNode = node.SelectSingleNode("amount[name='VatAmount']");
                    if (tmpNode != null)
                    {
                        m_TaxAmount = new DFieldAmount();
                        m_TaxAmount.Init(tmpNode, null);
                        m_subFields.Add(m_TaxAmount, null, null, null);
                    }
                }
				
				// The rate follows the same rule: DiscountRate wins over VatRate and is renamed
				// VatRate.
				tmpNode = node.SelectSingleNode("fieldresult[name='DiscountRate']");
				if (tmpNode != null) {
					m_TaxPercentage = new DFieldFieldResult();
					m_TaxPercentage.Init(tmpNode, null);
					m_TaxPercentage.Name = "VatRate";
					m_subFields.Add(m_TaxPercentage, null, null, null);
				} else {
                    tmpNode = node.SelectSingleNode("fieldresult[name='VatRate']");
                    if (tmpNode != null)
                    {
                        m_TaxPercentage = new DFieldFieldResult();
                        m_TaxPercentage.Init(tmpNode, null);
                        m_subFields.Add(m_TaxPercentage, null, null, null);
                    }
                }
			}
			
			tmpNode = node.SelectSingleNode("fieldresult[name='Currency']");
			if (tmpNode != null) {
				m_Currency = new DFieldFieldResult();
				m_Currency.Init(tmpNode, null);
				m_subFields.Add(m_Currency, null, null, null);
			}
			
			tmpNode = node.SelectSingleNode("amount[name='Expenses']");
			if (tmpNode != null) {
				m_Expenses = new DFieldAmount();
				m_Expenses.Init(tmpNode, null);
				m_subFields.Add(m_Expenses, null, null, null);
			}
		}
		
		public DFieldAmount TotalAmount {
			get {
				return m_TotalAmount;
			}
		}
		
		public DFieldAmount NetAmount {
			get {
				return m_NetAmount;
			}
		}
		
		public DFieldAmount VatAmount {
			get {
				return m_TaxAmount;
			}
		}
		
		public DFieldFieldResult VatRate {
			get {
				return m_TaxPercentage;
			}
		}
		
		/// <summary>
		/// Returns the same field as VatRate.
		/// </summary>
		[Obsolete("This method is deprecated, use VatRate() instead.")]
		public DFieldFieldResult VatPercentage {
			get {
				return m_TaxPercentage;
			}
		}

        public DFieldFieldResult CurrencyId
        {
            get
            {
                return m_Currency;
            }
        }
		
		[Obsolete("This method is deprecated, use Expenses() instead.")]
		public DFieldAmount Incidentials {
			get {
				return m_Expenses;
			}
		}

        public DFieldAmount Expenses
        {
            get
            {
                return m_Expenses;
            }
        }
		
		public DResult.InvoiceTotalGroupType Type {
			get {
				return m_type;
			}
		}
		
		/// <summary>
		/// Returns the collection itself, not a copy, and like every Visual Basic Collection it is
		/// indexed from 1.
		/// </summary>
		public Microsoft.VisualBasic.Collection Subfields {
			get {
				return m_subFields;
			}
		}
	}
}
