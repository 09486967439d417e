using System.Collections.Generic;

namespace GALREVAN.Dictionary.Models
{
    /// <summary>
    /// Partial update: a null member leaves that field as it is.
    /// </summary>
    public class QuestionAnswerPatchUpdateResquestModel
    {
        public string Question { get; set; }
        public string Answer { get; set; }
        public List<string> Labels { get; set; }
        public string LanguageCode { get; set; }
    }
}
