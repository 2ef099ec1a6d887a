/*
 * Map persistence contract tied to a Gis instance; headers pass as untyped objects, optionally
 * with the double lists hguides and vguides.
 */
using System.Collections.Generic;

namespace SolleVik.Core
{
    public interface IMapStorage
    {
        Gis Gis
        {
			get; set;
		}

		object LoadMapHeader(List<double> hguides, List<double> vguides);
		
		object LoadMapHeader();
		
		void SaveMapHeader(object header, List<double> hguides, List<double> vguides);
		
		void SaveMapHeader(object header);
		
		void Open(ProgressEventHandler progress);
		
		void Save();

	}
}
