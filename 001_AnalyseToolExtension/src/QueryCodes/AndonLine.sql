SELECT lin.prod_line, lin.standard_hourly_qty, lin.administrator, lin.prduct_definition_in, lin.prduct_definition_out, lin.bu
FROM andon.t_line lin
WHERE lin.prod_line = ':prodLine'
