/*
 * Lets a type copy its state into an Item model written to JSON.
 */
using Galvinia.TraceNetCloud.Configurator.Models;

namespace Galvinia.TraceNetCloud.Configurator.Interfaces;

public interface IWriteToJsonItem
{
    void WriteToJson(Item jsonItem);
}
