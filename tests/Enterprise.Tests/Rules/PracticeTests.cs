using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	public class PracticeTests
	{
		[Fact]
		public void IccRegistrationOffersTheCompanyCodeRuleWithoutLearning()
		{
			// The project manager registers the ICC rules on the shared manager when it starts.
			PracticeManager manager = PracticeManager.Instance;
			PracticeManagerICC.RegisterICC(manager);
			int count = manager.GetPractices("ICC").Count;
			PracticeManagerICC.RegisterICC(manager);

			Practice companyCode = manager.GetPractice("CompanyCode", "ICC");
			Assert.IsType<CompanyCodePractice>(companyCode);
			Assert.Equal("CompanyCode", companyCode.Name);
			Assert.False(companyCode.CanART);
			Assert.False(PracticeManager.PracticeCanUserField(companyCode));
			// A second registration adds nothing, and each lookup hands out its own copy.
			Assert.Equal(count, manager.GetPractices("ICC").Count);
			companyCode.Name = "changed";
			Assert.Equal("CompanyCode", manager.GetPractice("CompanyCode").Name);
			Assert.Null(manager.GetPractice("CompanyCode", "PO"));
		}

		[Fact]
		public void VendorNumberRuleListsTheColumnsUpToAPriority()
		{
			PracticeManagerICC.RegisterICC(PracticeManager.Instance);
			InvoiceVendorNumberPractice vendor = (InvoiceVendorNumberPractice)PracticeManager.Instance.GetPractice("InvoiceVendorNumber");
			Assert.Equal(new[] { "VATID", "RESERVE1" }, vendor.GetColumnNamesByPriority(1));
			Assert.Contains("IBAN", vendor.GetColumnNamesByPriority(2));
			Assert.DoesNotContain("COMPANY", vendor.GetColumnNamesByPriority(2));
			Assert.Contains("COMPANY", vendor.GetColumnNamesByPriority(3));
		}
	}
}
