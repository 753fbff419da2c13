/*
 * Declares a parameter read that takes a request and a collection of user parameters.
 */
using System.Collections.Generic;

namespace CoreComponents.UseCaseInteractors
{
    public interface IParameterViewInteractor
    {
        void ReadParamData(ParameterViewRequestMessage request, ICollection<BoundaryInterfaces.UserParameter> paramCollection);
    }
}
