/*
 * Form model with one field, name, which a Required annotation rejects when empty.
 */
using System.ComponentModel.DataAnnotations;

namespace BraneTec.IdentityServer.Web.Models
{

    public class ForgotPasswordFormModel
    {
        [Required(ErrorMessage = "Email veld is verplicht.")]
        public string name { get; set; } = string.Empty;
    }
}
