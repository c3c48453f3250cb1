/*
 * Contract for a reader that takes marks and child readers and lists marks.
 */
using System.Collections.Generic;
using LanraVia.Db;

namespace SylaNor.Maps.Source;

public interface IQmvReader
{
    void AddMark(IMarkEx mark);
    void AddChildReader(QmvReaderChild callback);
    List<IMarkEx> AllQmvAsMarkEx { get;}
}
