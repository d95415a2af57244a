using Bob;
using Xunit;

namespace Enterprise.Tests
{
	public class RemittanceAdviceApplicationTests
	{
		[Fact]
		public void RemittanceAdviceApplicationTakesTheLayoutFromTheChequesCodeLineAndReadsTheNextAdvicesReferenceDateAndItems()
		{
			// The payer's cheque code line at the foot (routing number between the transit
			// symbols, account up to the on-us symbol) names the layout of both advices: the
			// reference, date and items learned from the first are read from the next.
			BobRuntimeDocument document = DeliveryAndOrderApplicationTests.LearnAndReadNext(new RemittanceAdviceApplication(new[] { "de-DE" }), "PaymentRefNumber", "PaymentDate", "RA-1001", "RA-1002", "Remittance advice no. ",
				new[] { (100, "Invoice"), (450, "Your ref"), (800, "Net"), (1100, "Gross") }, new[] { "PayerRefNumber", "ReceiverRefNumber", "AmountNet", "AmountGross" },
				new[] { new[] { "INV-4001", "C-6001", "80,00", "95,20" }, new[] { "INV-4002", "C-6002", "10,50", "12,50" } },
				new[] { new[] { "INV-5001", "C-7001", "1050,00", "1249,50" }, new[] { "INV-5002", "C-7002", "320,00", "380,80" }, new[] { "INV-5003", "C-7003", "45,00", "53,55" } },
				new[] { new[] { "INV-5001", "C-7001", "1050.00", "1249.50" }, new[] { "INV-5002", "C-7002", "320.00", "380.80" }, new[] { "INV-5003", "C-7003", "45.00", "53.55" } }, ":123456789: 000123456789< 1001");

			Assert.Equal("12345678-0000-0000-0000-000123456789", document.Template);
		}
	}
}
