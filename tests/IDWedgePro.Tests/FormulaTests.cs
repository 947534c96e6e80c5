/*
 * Checks that Formula turns a formula, pieces joined by "#;#", into exact output: literals in
 * brackets or quotes, field commands with modifiers, and track commands whose card prefix is cut
 * by a set length.
 */
using System;
using Xunit;

namespace IDWedgePro.Tests
{
    public class FormulaTests
    {
        private static string License(string formula, string first = "MICHAEL")
        {
            return new Formula().HandleDriverLicenseFormula(first, "SAMPLE", "JOHN", "", "2300 WEST BROAD ST", "", "RICHMOND", "VA",
                "USA", "23269", "T64235789", "20241210", "06061986", "068 in", "BRO", "M", "SN1", "20160606", "D", "BRO", "180",
                "NONE", "B", "", "SN1", "", "photo.jpg", "7", formula);
        }

        [Fact]
        public void DriverLicenseFormulaBuildsTheOutput()
        {
            // F FU gives "Michael", [ ] a space and L FU "Sample". {TAB} passes through unchanged,
            // SLNG gives "Virginia", and the quoted delay becomes DStart2DEnd. D R4 keeps the last
            // four characters of T64235789, which is 5789.
            Assert.Equal("Michael Sample{TAB}VirginiaDStart2DEnd5789", License("F FU#;#[ ]#;#L FU#;#{TAB}#;#SLNG#;#\"Delay 2 Secs\"#;#D R4"));
            // A month-first date format is no substring command.
            Assert.Equal(DateTime.Now.ToString("MM/dd/yyyy"), License("DTF MM/dd/yyyy"));
        }

        [Fact]
        public void FieldCommandsCutCaseAndClean()
        {
            Assert.Equal("mic", License("F LC L3"));
            Assert.Equal("Mary Ann", License("F FU", " MARY  ANN "));
            // M2,3 skips the first two characters and takes three, so T64235789 gives 423.
            Assert.Equal("423", License("D M2,3"));
            Assert.Equal("", License("V NU"));
            Assert.Equal("068in", License("H SD"));
            Assert.Equal("SN1", License("SSN"));
            Assert.Equal("7", License("UID"));
            Assert.Equal("a b", License("[a] b]"));
        }

        [Fact]
        public void CreditCardFormulaCutsThePrefixFromTrackOne()
        {
            Formula formula = new Formula();
            formula.CreditCardPrefixLength = 2;
            // With a prefix length of 2, T1 turns "%B4111^D" into "4111{^}D", with the caret
            // escaped in braces.
            Assert.Equal("JANE DOE 1111 1225 4111{^}D", formula.HandleCreditCardFormula("JANE", "DOE", "4111111111111111", "1225", "SN1", "7",
                "%B4111^D", ";4111=2512?", "f#;#[ ]#;#l#;#[ ]#;#p R4#;#[ ]#;#y#;#[ ]#;#T1"));
        }

        [Fact]
        public void OneDimensionalAndCustomMagneticFormulas()
        {
            // The % literal comes out as {%}, and w R5 keeps the last five digits of 012345.
            Assert.Equal("{%}5012345", new Formula().Handle1DBarcodeFormula("012345", "SN1", "7", "%50#;#w R5"));
            Formula formula = new Formula();
            formula.CustomMagneticPrefixLength = 1;
            Assert.Equal("MEMBER?99001?", formula.HandleCustomMagneticFormula("%MEMBER?", ";0042?", "99001?", "SN1", "7", "T1#;#T3"));
        }
    }
}
