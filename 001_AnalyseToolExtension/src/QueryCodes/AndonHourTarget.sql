SELECT hrt.affected_hour, hrt.target_qty, hrt.yield_qty, hrt.first_pass_qty, hrt.target_updated_by, hrt.target_updated, hrt.hour_comment
FROM andon.t_hour_target hrt
WHERE hrt.prod_line = ':prodLine'
  AND hrt.affected_hour >= TO_TIMESTAMP(':startDate', 'YYYY-MM-DD HH24:MI:SS')
  AND hrt.affected_hour < TO_TIMESTAMP(':endDate', 'YYYY-MM-DD HH24:MI:SS')
ORDER BY hrt.affected_hour
