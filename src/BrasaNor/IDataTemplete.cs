using System;
using System.Collections.Generic;

namespace BrasaNor
{
    /// <summary>
    /// One row of an ad table, filled from the cells of a table row.
    /// </summary>
    public interface IDataTemplete
    {
        bool IsEmpty { get; set; }

        void DeSerialize(object[] content);
    }

    /// <summary>
    /// A table of rows of the type GetContenType names.
    /// </summary>
    public interface IDataCollectionTemplete
    {
        Type GetContenType();

        void ConvertToContentList(List<IDataTemplete> contents);
    }
}
