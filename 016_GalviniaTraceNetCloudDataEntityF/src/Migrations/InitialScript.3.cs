using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    [DbContext(typeof(EFContext))]
    [Migration("20200604200845_InitialScript")]
    public partial class InitialScript : Migration
    {
    }
}
