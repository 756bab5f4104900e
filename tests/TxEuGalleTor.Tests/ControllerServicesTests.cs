using Host;
using TxEuGalleTor.ControllerServices;
using Xunit;

namespace TxEuGalleTor.Tests
{
	public class ControllerServicesTests
	{
		private static CApGalleTorControllerServices Services(CTestStudy study, string rcs, string controllerVersion = "6.0 RW6")
		{
			CStudy s = study.Load("robot R1 folder=R1 rcs=" + rcs + "\nparam ABB_CONTROLLER_VERSION \"" + controllerVersion + "\"\n");
			return Program.CreateControllerServices(s.Robots["R1"]);
		}

		[Fact]
		public void ListsVersionsAndTheManipulatorsOfTheControllerConfiguration()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/abb.irc5/irc5.cfg", "TYPES:\n- manipulator_type \"IRB6700\"\n  - manipulator_type \"IRB2600\"\n- manipulator_type \"IRB120\"\n");
				CApGalleTorControllerServices services = Services(study, "R1/abb.irc5");
				Assert.False(services.CheckLicense());
				Assert.Equal(new[] { "3.0 S4", "3.2 S4C", "4.0 S4C+", "5.0 IRC5", "5.15 IRC5", "6.0 RW6", "6.04 RW6", "6.11 RW6", "7.0 RW7" },
					services.GetAvailableControllerVersions());
				Assert.Equal(new[] { "IRB6700", "IRB2600", "IRB120" }, services.GetAvailableManipulatorTypes());
			}
		}

		[Fact]
		public void OmnicoreFallsBackToTheIrc5ConfigurationAndAMissingFileIsReported()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/abb.omnicore/irc5.cfg", "- manipulator_type \"IRB1100\"\n");
				Assert.Equal(new[] { "IRB1100" }, Services(study, "R1/abb.omnicore").GetAvailableManipulatorTypes());

				study.Write("R2/abb.irc5/other.cfg", "- manipulator_type \"IRB1100\"\n");
				CApGalleTorControllerServices services = Services(study, "R2/abb.irc5");
				Assert.Empty(services.GetAvailableManipulatorTypes());
				Assert.Contains("CANNOT_OPEN_FILE_FOR_READING", CTestStudy.Keys(services));

				study.Write("R3/abb/irc5.cfg", "- manipulator_type \"IRB1100\"\n");
				services = Services(study, "R3/abb");
				Assert.Empty(services.GetAvailableManipulatorTypes());
				Assert.Contains(services.ReportedMessages, m => m.Severity == "Internal error");
			}
		}

		[Fact]
		public void ValidationWarnsWhenTheControllerAndRcsVersionsDiffer()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/abb.irc5/RcsVersion.rcs", "6.0\n");
				CApGalleTorControllerServices same = Services(study, "R1/abb.irc5", "6.0 RW6");
				Assert.True(same.ValidateControllerSpecificRCSParameters());
				Assert.DoesNotContain("INCOMPATIBLE_CONTROLLER_AND_RCS_VERSIONS", CTestStudy.Keys(same));

				CApGalleTorControllerServices other = Services(study, "R1/abb.irc5", "7.0 RW7");
				Assert.True(other.ValidateControllerSpecificRCSParameters());
				Assert.Contains(other.ReportedMessages, m => m.Key == "INCOMPATIBLE_CONTROLLER_AND_RCS_VERSIONS"
					&& m.Text.Contains("7.0 RW7") && m.Text.Contains("6.0 RW6"));
			}
		}
	}
}
