/*
 * One FAQ entry as replies carry it; its Id is what find, update, patch and delete calls take.
 */
using System;
using System.Collections.Generic;

namespace GALREVAN.Dictionary.Models
{
    public class QuestionAnswerResponseModel
    {
        public Guid Id { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
        public List<string> Labels { get; set; }
        public string LanguageCode { get; set; }
    }
}
