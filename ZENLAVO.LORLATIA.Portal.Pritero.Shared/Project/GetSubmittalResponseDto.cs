/*
 * Pairs a list of submittal dashboard rows with a separate count that nothing here ties to the
 * list's length.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class GetSubmittalResponseDto
    {
        public List<SubmittalDashboardDto> SubmittalDtos { get; set; }
        public int SubmittalCount { get; set; }
    }
}
