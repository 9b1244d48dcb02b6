// Stand-in for the RFMS library (Rfms.Model.Common.Attachments): files attached to records. The stand-in database
// keeps each file as its bytes (base64) with its descriptor in its Attachment table.
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common.Attachments
{
    /// <summary>
    /// The record an attachment belongs to: its group and up to three numbers.
    /// </summary>
    public partial class AttachmentParameters
    {
        public AttachmentParameters(PictureGroups group, object number1, object number2, object number3)
        {
            Group = group;
            Number1 = number1;
            Number2 = number2;
            Number3 = number3;
        }

        public PictureGroups Group { get; set; }
        public object Number1 { get; set; }
        public object Number2 { get; set; }
        public object Number3 { get; set; }

        /// <summary>
        /// The numbers as stored; a quote or invoice number in its full form ("Q000012", "O000012").
        /// </summary>
        public string[] Numbers()
        {
            string number1 = Convert.ToString(Number1);
            if (number1 != "" && Group == PictureGroups.QUOTE)
            {
                number1 = Order.GetQuoteNumber(number1);
            }
            else if (number1 != "" && (Group == PictureGroups.INVOICE || Group == PictureGroups.COMPLETED_INVOICE))
            {
                number1 = Order.GetInvoiceNumber(number1);
            }
            return new string[] { number1, Convert.ToString(Number2), Convert.ToString(Number3) };
        }
    }

    public partial class Attachment : Record<Attachment>
    {
        [Key]
        public int SeqNum { get; set; }
        public PictureGroups Group { get; set; }
        public string Number1 { get; set; }
        public string Number2 { get; set; }
        public string Number3 { get; set; }
        public string ShortFileName { get; set; }
        public string DocumentType { get; set; }
        public string Data { get; set; }

        public void Link(AttachmentParameters parameters)
        {
            string[] numbers = parameters.Numbers();
            Group = parameters.Group;
            Number1 = numbers[0];
            Number2 = numbers[1];
            Number3 = numbers[2];
        }

        /// <summary>
        /// The attachments of the record the parameters name; a number not given matches any.
        /// </summary>
        public static List<Attachment> List(AttachmentParameters parameters)
        {
            string[] numbers = parameters.Numbers();
            return List().Where(a => a.Group == parameters.Group && Matches(numbers[0], a.Number1) && Matches(numbers[1], a.Number2) && Matches(numbers[2], a.Number3)).ToList();
        }

        private static bool Matches(string given, string stored)
        {
            return given == "" || string.Equals(given, stored, StringComparison.OrdinalIgnoreCase);
        }
    }
}
